// Stand-in for the SketchUp host API: the application as the plugin sees it through Ruby (module Sketchup), over HostApplication.Current.
using Eltador.Sketchup.SketchupApi.Host;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.RubyImpl.Sketchup;

public class Sketchup : ISketchup
{
    private static HostApplication Host => HostApplication.Current;

    public long VersionNumber => Host.VersionNumber;

    public string Version => Host.Version;

    public IModel? ActiveModel => Host.ActiveModel;

    public void AddObserver(IAppObserver observer) => Host.AddObserver(observer);

    public int AddObserver(IFrameChangeObserver observer) => Host.AddObserver(observer);

    public void RemoveObserver(int frameChangeObserverId) => Host.RemoveObserver(frameChangeObserverId);

    public void AddObserver(ICommonObserver observer) => Host.AddObserver(observer);

    public void OpenFile(string path) => Host.OpenFile(path);

    public void RegisterTimer(Action callback, TimeSpan interval) => Host.RegisterTimer(callback, interval);
}
