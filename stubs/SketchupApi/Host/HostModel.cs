// Stand-in for the SketchUp host: a model in memory (Ruby Sketchup::Model): entities, definitions, materials, layers, pages, shadow info,
// options, selection and attribute dictionaries, with operations and an undo log. Every change made through the host
// objects is recorded as an (undo, redo) pair while an operation is open; Undo/Redo replay them, which sends the same
// entity callbacks as the change itself. A model file is read by HostModelFile. Tools and the view: HostModel.Tools.cs.
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public partial class HostModel : IModel
{
    private static long s_nextUniqueId;
    private readonly List<HostComponentDefinition> _definitions = new();
    private readonly List<HostInstance> _activePath = new();
    private readonly HostObservers<IModelObserver> _modelObservers = new();
    private readonly HostObservers<IDefinitionsObserver> _definitionsObservers = new();
    private readonly Stack<List<(Action Undo, Action Redo)>> _undo = new();
    private readonly Stack<List<(Action Undo, Action Redo)>> _redo = new();
    private List<(Action Undo, Action Redo)>? _operation;
    private bool _transparent;
    private HostAttributeDictionaries? _dictionaries;

    /// <summary>A new empty model, or the model read from the model file at the path.</summary>
    public HostModel(string path = "")
    {
        HostLayers = new HostLayers(this);
        HostEntities = new HostEntities(this, this);
        HostMaterials = new HostMaterials(this);
        HostPages = new HostPages(this);
        if (path != "")
        {
            Path = System.IO.Path.GetFullPath(path);
            HostModelFile.Read(this, Path);
        }
    }

    /// <summary>The id the host gives the model in render instance callbacks.</summary>
    public EntityId Id { get; } = HostEntity.NewId();

    public bool IsValid { get; internal set; } = true;

    public string Path { get; private set; } = "";

    public string Title => Path == "" ? "Untitled" : System.IO.Path.GetFileNameWithoutExtension(Path);

    public long UniqueId { get; } = Interlocked.Increment(ref s_nextUniqueId);

    /// <summary>The camera stored in the model file; the view starts with a copy of it.</summary>
    public HostCamera Camera { get; internal set; } = new(new dvec3(-500, -800, 400), dvec3.Zero, dvec3.UnitZ);

    public HostEntities HostEntities { get; }

    public IEntities Entities => HostEntities;

    public HostMaterials HostMaterials { get; }

    public IMaterials Materials => HostMaterials;

    public HostLayers HostLayers { get; }

    public ILayers Layers => HostLayers;

    public HostPages HostPages { get; }

    public IPages Pages => HostPages;

    public HostShadowInfo HostShadowInfo { get; } = new();

    public IShadowInfo ShadowInfo => HostShadowInfo;

    public HostRenderingOptions HostRenderingOptions { get; } = new();

    public IRenderingOptions RenderingOptions => HostRenderingOptions;

    public HostOptionsManager HostOptions { get; } = new();

    public IOptionsManager Options => HostOptions;

    public HostSelection HostSelection { get; } = new();

    public ISelection Selection => HostSelection;

    public bool IsGeoreferenced => HostShadowInfo.IsGeoreferenced;

    public Tuple<dvec3, dvec3> Bounds =>
        HostDrawingElement.BoxOf(HostEntities.Items.Where(e => e is not HostSectionPlane).SelectMany(e => HostDrawingElement.Corners(e.Bounds)));

    public IEntity[] ActivePath => _activePath.ToArray<IEntity>();

    public dmat4 EditTransform => _activePath.Aggregate(dmat4.Identity, (m, instance) => m * instance.Transformation);

    public IAttributeDictionaries? AttributeDictionaries => _dictionaries is { Count: > 0 } ? _dictionaries : null;

    public IAttributeDictionary? AttributeDictionary(string name, bool create) => ModelDictionaries.Get(name, create);

    internal HostAttributeDictionaries ModelDictionaries => _dictionaries ??= new HostAttributeDictionaries(this, null, () => { });

    public IReadOnlyList<HostComponentDefinition> HostDefinitions => _definitions;

    public IEnumerable<IComponentDefinition> Definitions() => _definitions.ToList();

    /// <summary>True while an undo, redo or abort replays recorded changes.</summary>
    public bool IsReplaying { get; private set; }

    public void AddObserver(IModelObserver observer) => _modelObservers.Add(observer);

    public void AddObserver(IDefinitionsObserver observer) => _definitionsObservers.Add(observer);

    public void RemoveObserver(IModelObserver observer) => _modelObservers.Remove(observer);

    public void RemoveObserver(IDefinitionsObserver observer) => _definitionsObservers.Remove(observer);

    /// <summary>Starts an operation (an open one is committed first); sends OnTransactionStart.</summary>
    public bool StartOperation(string name, bool transparent)
    {
        if (_operation is not null)
            CommitOperation();
        _operation = new();
        _transparent = transparent;
        _modelObservers.Notify(o => o.OnTransactionStart(this));
        return true;
    }

    /// <summary>Sends OnTransactionCommit, or OnTransactionEmpty when the operation changed nothing.</summary>
    public bool CommitOperation()
    {
        if (_operation is not { } changes)
            return false;
        _operation = null;
        if (changes.Count == 0)
        {
            _modelObservers.Notify(o => o.OnTransactionEmpty(this));
            return true;
        }

        if (_transparent && _undo.Count > 0)
            _undo.Peek().AddRange(changes);
        else
            _undo.Push(changes);
        _redo.Clear();
        _modelObservers.Notify(o => o.OnTransactionCommit(this));
        return true;
    }

    /// <summary>Reverts the open operation's changes (with their callbacks) and sends OnTransactionAbort.</summary>
    public void AbortOperation()
    {
        if (_operation is not { } changes)
            return;
        _operation = null;
        Replay(changes, undo: true);
        _modelObservers.Notify(o => o.OnTransactionAbort(this));
    }

    /// <summary>Host side: Edit > Undo. Reverts the last operation and sends OnTransactionUndo; false when there is none.</summary>
    public bool Undo()
    {
        if (_operation is not null)
            CommitOperation();
        if (_undo.Count == 0)
            return false;
        var changes = _undo.Pop();
        Replay(changes, undo: true);
        _redo.Push(changes);
        _modelObservers.Notify(o => o.OnTransactionUndo(this));
        return true;
    }

    /// <summary>Host side: Edit > Redo. Sends OnTransactionRedo; false when there is nothing to redo.</summary>
    public bool Redo()
    {
        if (_redo.Count == 0)
            return false;
        var changes = _redo.Pop();
        Replay(changes, undo: false);
        _undo.Push(changes);
        _modelObservers.Notify(o => o.OnTransactionRedo(this));
        return true;
    }

    /// <summary>Host side: runs the edit as one operation, as a user's action in SketchUp is.</summary>
    public void Operation(string name, Action edit)
    {
        StartOperation(name, false);
        edit();
        CommitOperation();
    }

    /// <summary>Applies a change and records it in the open operation (not while replaying).</summary>
    internal void Change(Action apply, Action revert)
    {
        apply();
        if (_operation is not null && !IsReplaying)
            _operation.Add((revert, apply));
    }

    /// <summary>Host side: File > Save As. The model takes the new path and title.</summary>
    public void SaveAs(string path)
    {
        _modelObservers.Notify(o => o.OnPreSaveModel(this));
        HostModelFile.WriteModel(this, path);
        Path = System.IO.Path.GetFullPath(path);
        _modelObservers.Notify(o => o.OnPostSaveModel(this));
    }

    public IComponentDefinition CreateDefinition(string name) => AddDefinition(name);

    /// <summary>Host side (undoable): adds a definition with a unique name; sends OnComponentAdded (OnComponentRemoved on undo).</summary>
    public HostComponentDefinition AddDefinition(string name)
    {
        var unique = name;
        for (var i = 1; _definitions.Any(d => d.Name == unique); i++)
            unique = $"{name}#{i}";
        var definition = new HostComponentDefinition(this, unique);
        Change(() =>
        {
            definition.IsDeleted = false;
            _definitions.Add(definition);
            _definitionsObservers.Notify(o => o.OnComponentAdded(definition));
        }, () =>
        {
            _definitions.Remove(definition);
            definition.IsDeleted = true;
            _definitionsObservers.Notify(o => o.OnComponentRemoved());
        });
        return definition;
    }

    public IComponentInstance CreateInstance(IComponentDefinition definition, dmat4 transformation) =>
        HostEntities.AddInstance((HostComponentDefinition)definition, transformation);

    /// <summary>The user would click the place; the stand-in places one instance at the origin in its own operation and selects it.</summary>
    public void PlaceComponent(IComponentDefinition definition, bool repeat)
    {
        HostComponentInstance? instance = null;
        Operation("Place Component", () => instance = HostEntities.AddInstance((HostComponentDefinition)definition, dmat4.Identity));
        Console.WriteLine($"[sketchup] placed {definition.Name} at the origin");
        HostSelection.Set(instance!);
    }

    public IEnumerable<IEntity> FindEntityById(params EntityId[] ids) =>
        AllEntities().Where(e => ids.Contains(e.Id));

    /// <summary>The transformation to model coordinates of entities in the open group or instance, else identity.</summary>
    internal dmat4 ContextTransform(HostEntities? entities) =>
        _activePath.Count > 0 && entities is not null && entities.Parent == _activePath[^1].Definition ? EditTransform : dmat4.Identity;

    /// <summary>Host side: opens a group or instance of the edited context for editing; sends OnActivePathChanged.</summary>
    public void OpenForEdit(HostInstance instance)
    {
        _activePath.Add(instance);
        _modelObservers.Notify(o => o.OnActivePathChanged(this));
    }

    public void CloseActive()
    {
        if (_activePath.Count == 0)
            return;
        _activePath.RemoveAt(_activePath.Count - 1);
        _modelObservers.Notify(o => o.OnActivePathChanged(this));
    }

    /// <summary>The wrapper holds no native resource; the model stays open.</summary>
    public virtual void Dispose()
    {
    }

    internal void LoadDefinition(HostComponentDefinition definition) => _definitions.Add(definition);

    /// <summary>Every entity of the model: elements of all entities, definitions, materials, layers and dictionaries.</summary>
    private IEnumerable<HostEntity> AllEntities()
    {
        IEnumerable<HostEntity> elements = HostEntities.Items.Concat(_definitions.SelectMany(d => d.Entities.Items));
        return elements.Concat(_definitions).Concat(HostMaterials.Items).Concat(HostLayers.Items);
    }

    private void Replay(List<(Action Undo, Action Redo)> changes, bool undo)
    {
        IsReplaying = true;
        try
        {
            if (undo)
                foreach (var change in Enumerable.Reverse(changes))
                    change.Undo();
            else
                foreach (var change in changes)
                    change.Redo();
        }
        finally
        {
            IsReplaying = false;
        }
    }

    public override string ToString() => $"Model({Title})";
}
