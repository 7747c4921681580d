// Stand-in for the SketchUp host: a layer (tag): name, visibility, folder.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostLayer : HostEntity, ILayer
{
    public HostLayer(HostModel model, string name) : base(model) => Name = name;

    public string Name { get; }

    public bool IsVisible { get; private set; } = true;

    public HostLayerFolder? Folder { get; private set; }

    ILayerFolder? ILayer.Folder => Folder;

    /// <summary>Host side (undoable): shows or hides the layer; sends OnLayerChanged.</summary>
    public void SetVisible(bool visible)
    {
        var old = IsVisible;
        Model.Change(() => { IsVisible = visible; Model.HostLayers.NotifyChanged(this); }, () => { IsVisible = old; Model.HostLayers.NotifyChanged(this); });
    }

    /// <summary>Sets the visibility without undo or callbacks, as a page's hidden layers are applied.</summary>
    internal void Load(bool visible, HostLayerFolder? folder) => (IsVisible, Folder) = (visible, folder ?? Folder);
}
