// Stand-in for the SketchUp host API: a layer, shown as a tag (Ruby Sketchup::Layer).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ILayer : IEntity
{
    string Name { get; }

    bool IsVisible { get; }

    /// <summary>The folder the layer sits in, or null.</summary>
    ILayerFolder? Folder { get; }
}
