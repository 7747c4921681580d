// Stand-in for the SketchUp host: the layers (tags) and layer folders of a model; "Layer0" (shown as Untagged) always exists.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostLayers : ILayers
{
    private readonly List<HostLayer> _layers = new();
    private readonly HostObservers<ILayersObserver> _observers = new();

    public HostLayers(HostModel model)
    {
        Layer0 = new HostLayer(model, "Layer0");
        _layers.Add(Layer0);
    }

    public HostLayer Layer0 { get; }

    public IReadOnlyList<HostLayer> Items => _layers;

    public List<HostLayerFolder> Folders { get; } = new();

    /// <summary>Host side: the layer with the name, or null.</summary>
    public HostLayer? this[string name] => _layers.FirstOrDefault(l => l.Name == name);

    public IEnumerable<ILayer> GetAllLayers() => _layers;

    public void AddObserver(ILayersObserver observer) => _observers.Add(observer);

    public void RemoveObserver(ILayersObserver observer) => _observers.Remove(observer);

    internal void Load(HostLayer layer) => _layers.Add(layer);

    internal void NotifyChanged(HostLayer layer) => _observers.Notify(o => o.OnLayerChanged(this, layer));
}
