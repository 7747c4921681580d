// Stand-in for the SketchUp host: a layer folder (tag folder).
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

/// <summary>
/// Layers and subfolders are found by scanning the model's lists for this parent folder.
/// </summary>
public class HostLayerFolder : HostEntity, ILayerFolder
{
    public HostLayerFolder(HostModel model, string name, bool visible, HostLayerFolder? folder) : base(model)
    {
        Name = name;
        IsVisible = visible;
        Folder = folder;
    }

    public string Name { get; }

    public bool IsVisible { get; internal set; }

    public HostLayerFolder? Folder { get; }

    ILayerFolder? ILayerFolder.Folder => Folder;

    public IEnumerable<ILayer> Layers => Model.HostLayers.Items.Where(l => l.Folder == this).ToList();

    public IEnumerable<ILayerFolder> Folders => Model.HostLayers.Folders.Where(f => f.Folder == this).ToList();
}
