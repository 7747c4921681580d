// Stand-in for the SketchUp host API: observer of a model's rendering options (Ruby Sketchup::RenderingOptionsObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IRenderingOptionsObserver
{
    void OnRenderingOptionsChanged(IRenderingOptions renderingOptions);
}
