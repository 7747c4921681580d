// Stand-in for the SketchUp host API: observer of view (camera, viewport size) changes.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IViewObserver
{
    void OnViewChanged(IView view);
}
