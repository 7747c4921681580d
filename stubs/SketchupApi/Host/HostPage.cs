// Stand-in for the SketchUp host: a page (scene): the camera, shadow info and hidden layers/entities it stores, and its transition time.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostPage : IPage
{
    public HostPage(HostModel model, string name, HostCamera camera, HostShadowInfo shadowInfo)
    {
        Model = model;
        Name = name;
        Camera = camera;
        ShadowInfo = shadowInfo;
    }

    public HostModel Model { get; }

    IModel IPage.Model => Model;

    public string Name { get; internal set; }

    public double TransitionTime { get; set; }

    public bool UseCamera { get; set; } = true;

    public HostCamera Camera { get; }

    ICamera IPage.Camera => Camera;

    public bool UseShadowInfo { get; set; } = true;

    public HostShadowInfo ShadowInfo { get; }

    IShadowInfo IPage.ShadowInfo => ShadowInfo;

    /// <summary>
    /// This flag is fixed true with no setter, and so are the two flags below, while SketchUp lets
    /// a page turn each of them off.
    /// </summary>
    public bool UseHiddenLayers { get; } = true;

    public List<HostLayer> HiddenLayerList { get; } = new();

    public ILayer[] HiddenLayers => HiddenLayerList.ToArray<ILayer>();

    public List<HostLayerFolder> HiddenLayerFolderList { get; } = new();

    public ILayerFolder[] HiddenLayerFolders => HiddenLayerFolderList.ToArray<ILayerFolder>();

    public bool UseHiddenGeometry { get; } = true;

    public bool UseHiddenObjects { get; } = true;

    public List<HostDrawingElement> HiddenEntityList { get; } = new();

    public IEntity[] HiddenEntities => HiddenEntityList.ToArray<IEntity>();

    public override string ToString() => Name;
}
