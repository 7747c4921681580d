// Stand-in for the SketchUp host API: the layers of a model (Ruby Sketchup::Layers).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ILayers
{
    IEnumerable<ILayer> GetAllLayers();

    void AddObserver(ILayersObserver observer);

    void RemoveObserver(ILayersObserver observer);
}
