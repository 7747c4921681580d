// Stand-in for the SketchUp host API: the rendering options of a model (Ruby Sketchup::RenderingOptions).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IRenderingOptions
{
    bool DisplaySectionCuts { get; }

    void AddObserver(IRenderingOptionsObserver observer);

    void RemoveObserver(IRenderingOptionsObserver observer);
}
