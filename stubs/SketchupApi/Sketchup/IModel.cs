// Stand-in for the SketchUp host API: a model (Ruby Sketchup::Model).
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IModel : IDisposable, IEntitiesHost
{
    bool IsValid { get; }

    /// <summary>The file path, empty for a model never saved.</summary>
    string Path { get; }

    string Title { get; }

    long UniqueId { get; }

    /// <summary>The groups and instances being edited, outermost first; empty when not editing.</summary>
    IEntity[] ActivePath { get; }

    /// <summary>The transformation of the edited context (product of the active path's transformations).</summary>
    dmat4 EditTransform { get; }

    /// <summary>The (min, max) box of the model's entities, inches.</summary>
    Tuple<dvec3, dvec3> Bounds { get; }

    bool IsGeoreferenced { get; }

    IView ActiveView { get; }

    IShadowInfo ShadowInfo { get; }

    IPages Pages { get; }

    IOptionsManager Options { get; }

    IRenderingOptions RenderingOptions { get; }

    IEntities Entities { get; }

    IMaterials Materials { get; }

    ILayers Layers { get; }

    ISelection Selection { get; }

    IAttributeDictionaries? AttributeDictionaries { get; }

    IAttributeDictionary? AttributeDictionary(string name, bool create);

    IEnumerable<IComponentDefinition> Definitions();

    void AddObserver(IModelObserver observer);

    void AddObserver(IToolsObserver observer);

    void AddObserver(IDefinitionsObserver observer);

    void RemoveObserver(IModelObserver observer);

    void RemoveObserver(IToolsObserver observer);

    void RemoveObserver(IDefinitionsObserver observer);

    bool StartOperation(string name, bool transparent);

    bool CommitOperation();

    void AbortOperation();

    IComponentDefinition CreateDefinition(string name);

    IComponentInstance CreateInstance(IComponentDefinition definition, dmat4 transformation);

    void PushTool(ITool tool);

    void PopTool();

    void SelectTool(ITool tool);

    /// <summary>-1 without an active tool, 21022 for an extension's tool.</summary>
    int GetActiveToolId();

    /// <summary>Lets the user place an instance of the definition (here: at the origin, once).</summary>
    void PlaceComponent(IComponentDefinition definition, bool repeat);

    IEnumerable<IEntity> FindEntityById(params EntityId[] ids);

    /// <summary>The nearest face hit along the ray (model coordinates, inches), or null.</summary>
    dvec3? RayTest(dvec3 origin, dvec3 direction);

    /// <summary>Closes the innermost edited group or instance.</summary>
    void CloseActive();
}
