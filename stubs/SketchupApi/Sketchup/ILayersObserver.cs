// Stand-in for the SketchUp host API: observer of a model's layers and layer folders (Ruby Sketchup::LayersObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ILayersObserver
{
    void OnCurrentLayerChanged(ILayers layers, ILayer layer);

    void OnLayerAdded(ILayers layers, ILayer layer);

    void OnLayerChanged(ILayers layers, ILayer layer);

    void OnLayerRemoved(ILayers layers);

    void OnRemoveAllLayers(ILayers layers);

    void OnLayerFolderChanged(ILayers layers, ILayerFolder layerFolder);

    void OnLayerFolderRemoved(ILayers layers);

    void OnParentFolderChanged(ILayers layers, ILayer layer);
}
