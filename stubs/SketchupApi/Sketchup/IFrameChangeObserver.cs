// Stand-in for the SketchUp host API: observer of page transition frames (Ruby frame change observers); percentDone runs to 1.0.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IFrameChangeObserver
{
    void OnFrameChange(IPage toScene, double percentDone);
}
