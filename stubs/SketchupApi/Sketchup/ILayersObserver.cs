// Stand-in for the SketchUp host API: observer of a model's layers and layer folders (Ruby Sketchup::LayersObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ILayersObserver
{
    void OnLayerChanged(ILayers layers, ILayer layer);
}
