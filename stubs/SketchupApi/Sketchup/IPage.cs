// Stand-in for the SketchUp host API: a page, shown as a scene (Ruby Sketchup::Page).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IPage
{
    IModel Model { get; }

    string Name { get; }

    /// <summary>Seconds; 0 switches without animation.</summary>
    double TransitionTime { get; set; }

    bool UseCamera { get; }

    ICamera Camera { get; }

    bool UseShadowInfo { get; }

    IShadowInfo ShadowInfo { get; }

    bool UseHiddenLayers { get; }

    ILayer[] HiddenLayers { get; }

    ILayerFolder[] HiddenLayerFolders { get; }

    bool UseHiddenGeometry { get; }

    bool UseHiddenObjects { get; }

    IEntity[] HiddenEntities { get; }
}
