// Stand-in for the SketchUp host API: a layer folder, shown as a tag folder (Ruby Sketchup::LayerFolder).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ILayerFolder : IEntity
{
    bool IsVisible { get; }

    /// <summary>The folder this folder sits in, or null.</summary>
    ILayerFolder? Folder { get; }

    /// <summary>The layers directly in this folder.</summary>
    IEnumerable<ILayer> Layers { get; }

    /// <summary>The folders directly in this folder.</summary>
    IEnumerable<ILayerFolder> Folders { get; }
}
