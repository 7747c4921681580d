// Stand-in for the SketchUp host API: the application (Ruby module Sketchup).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ISketchup
{
    /// <summary>Major, minor, build packed as SketchUp does: 25.0.0 is 25_00_00_0000.</summary>
    long VersionNumber { get; }

    string Version { get; }

    IModel? ActiveModel { get; }

    void AddObserver(IAppObserver observer);

    /// <summary>Registers a frame change observer; returns its id for <see cref="RemoveObserver"/>.</summary>
    int AddObserver(IFrameChangeObserver observer);

    void RemoveObserver(int frameChangeObserverId);

    void AddObserver(ICommonObserver observer);

    void OpenFile(string path);

    void RegisterTimer(Action callback, TimeSpan interval);
}
