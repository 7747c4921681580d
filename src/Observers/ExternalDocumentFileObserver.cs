/*
 * Keeps one file system watcher for each component definition whose proxy attribute dictionary
 * names an external file, and rebuilds or drops that watcher when the attributes, the definition's
 * dictionaries or its deleted state change. Initialize registers the object as definitions, model
 * and entities observer, then passes every existing definition through OnComponentAdded. The
 * model, entity and entities callbacks all lead into ReloadFileWatcher. It reads the path through
 * the attributes serializer and compares it with the current watcher. Every callback shares the
 * two collections: the map owns the live watchers, and the set holds definitions last seen without
 * attribute dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eltador.Cad.CustomObjects;
using Eltador.FileSystem;
using Eltador.Localization;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin.Observers;

public partial class ExternalDocumentFileObserver(SerializedExternalDocumentAttributesSerializer externalDocumentAttributesSerializer,
    CustomObjectSerializer customObjectSerializer, IFileSystemProvider fileSystemProvider, ICadDispatcher dispatcher, ILogger logger, ISketchup sketchup,
    CurrentRenderingStateProvider currentRenderingStateProvider)
    : IExternalDocumentFileObserver, IDefinitionsObserver, IModelObserver, IEntityObserver, IEntitiesObserver
{
    private readonly SerializedExternalDocumentAttributesSerializer _externalDocumentAttributesSerializer = externalDocumentAttributesSerializer;
    private readonly CustomObjectSerializer _customObjectSerializer = customObjectSerializer;
    private readonly IFileSystemProvider _fileSystemProvider = fileSystemProvider;
    private readonly ICadDispatcher _dispatcher = dispatcher;
    private readonly ILogger _logger = logger;
    private readonly ISketchup _sketchup = sketchup;
    private readonly CurrentRenderingStateProvider _currentRenderingStateProvider = currentRenderingStateProvider;

    /// <summary>
    /// Owns the live watchers. An entry exists only while its definition gave a non-empty directory
    /// and file name, and any replaced or removed watcher is first deactivated and disposed.
    /// </summary>
    private readonly Dictionary<IComponentDefinition, IFileSystemWatcher> _externalDocumentWatchers = [];
    /// <summary>
    /// Definitions last seen without attribute dictionaries. OnElementModified checks this set to
    /// notice when dictionaries appear or vanish.
    /// </summary>
    private readonly HashSet<IComponentDefinition> _definitionsWithoutAttributeDictionary = [];

    public void Initialize(IModel model)
    {
        model.AddObserver((IDefinitionsObserver)this);
        model.AddObserver((IModelObserver)this);
        model.Entities.AddObserver((IEntitiesObserver)this);

        foreach(IComponentDefinition definition in model.Definitions())
        {
            // Each definition is handled on its own, so an exception from one is logged and the
            // remaining definitions are still processed.
            try
            {
                OnComponentAdded(definition);
            }
            catch(Exception exception)
            {
                _logger.LogException(exception);
                continue;
            }
        }
    }

    public void Uninitialize()
    {
        foreach(IFileSystemWatcher externalDocumentWatcher in _externalDocumentWatchers.Values)
        {
            externalDocumentWatcher.Deactivate();
            externalDocumentWatcher.Dispose();
        }
        _externalDocumentWatchers.Clear();
        _definitionsWithoutAttributeDictionary.Clear();
    }

    public void OnComponentAdded(IComponentDefinition definition)
    {
        // Without dictionaries there is nothing to observe yet, so the definition is parked in the
        // set until OnElementModified sees dictionaries appear.
        IAttributeDictionaries? attributeDictionaries = definition.AttributeDictionaries;
        if(attributeDictionaries is null)
        {
            _definitionsWithoutAttributeDictionary.Add(definition);
            return;
        }

        // Observing the collection reports dictionaries being added or removed later, and
        // OnChangeEntity handles that even when no proxy dictionary exists yet.
        attributeDictionaries.AddObserver((IEntityObserver)this);

        IAttributeDictionary? attributeDictionary = attributeDictionaries["Eltador.Proxy"];
        if(attributeDictionary is not null)
        {
            attributeDictionary.AddObserver((IEntityObserver)this);
            ReloadFileWatcher(definition);
        }
    }

    public void OnComponentRemoved()
    {
        CheckForDeletedComponents();
    }

    public void OnActivePathChanged(IModel model) { }

    public void OnPreSaveModel(IModel model) { }

    public void OnPostSaveModel(IModel model) { }

    public void OnTransactionAbort(IModel model) { }

    public void OnTransactionCommit(IModel model) { }

    public void OnTransactionEmpty(IModel model) { }

    /// <summary>
    /// Undo and redo can change which definitions are deleted, so both rescan the watched
    /// definitions for deleted ones.
    /// </summary>
    public void OnTransactionRedo(IModel model) => CheckForDeletedComponents();

    public void OnTransactionStart(IModel model) { }

    public void OnTransactionUndo(IModel model) => CheckForDeletedComponents();

    public void OnChangeEntity(IEntity entity)
    {
        if(entity is IAttributeDictionary attributeDictionary)
        {
            // A changed dictionary's parent is the dictionaries collection, and that collection's
            // parent is the definition, hence the two Parent steps.
            IComponentDefinition proxyComponentDefinition = (IComponentDefinition)attributeDictionary.Parent.Parent!;
            ReloadFileWatcher(proxyComponentDefinition);
        }

        if(entity is IAttributeDictionaries attributeDictionaries)
        {
            // The observer is removed and then added again so that it ends up on whichever proxy
            // dictionary the collection holds now.
            IAttributeDictionary? dictionary = attributeDictionaries["Eltador.Proxy"];
            if(dictionary is not null)
            {
                dictionary.RemoveObserver((IEntityObserver)this);
                dictionary.AddObserver((IEntityObserver)this);
            }

            IComponentDefinition proxyComponentDefinition = (IComponentDefinition)attributeDictionaries.Parent!;
            ReloadFileWatcher(proxyComponentDefinition);
        }
    }

    public void OnEraseEntity(IEntity entity) { }

    public void OnElementAdded(IEntities entities, IEntity entity) { }

    public void OnElementModified(IEntities entities, IEntity entity)
    {
        // Only definitions are tracked here. Dictionaries appearing send the definition through
        // OnComponentAdded as if it were new. Dictionaries disappearing park it in the set while
        // ReloadFileWatcher re-evaluates its watcher.
        if(entity is IComponentDefinition definition)
        {
            if(_definitionsWithoutAttributeDictionary.Contains(definition))
            {
                if(definition.AttributeDictionaries is not null)
                {
                    _definitionsWithoutAttributeDictionary.Remove(definition);
                    OnComponentAdded(definition);
                }
            }
            else
            {
                if(definition.AttributeDictionaries is null)
                {
                    _definitionsWithoutAttributeDictionary.Add(definition);
                    ReloadFileWatcher(definition);
                }
            }
        }
    }

    public void OnElementRemoved(IEntities entities, EntityId entityId) { }

    public void OnEraseEntities(IEntities entities) { }

    private void CheckForDeletedComponents()
    {
        // ToList copies the matching keys first, because ReloadFileWatcher removes entries and
        // changing a Dictionary during enumeration throws. A deleted definition yields a null
        // path, so its watcher is disposed and not recreated.
        foreach(IComponentDefinition proxyComponentDefinition in _externalDocumentWatchers.Keys
            .Where(x => x.IsDeleted).ToList())
        {
            ReloadFileWatcher(proxyComponentDefinition);
        }
    }

    private void ReloadFileWatcher(IComponentDefinition proxyComponentDefinition)
    {
        IFileSystemWatcher? sketchupComponentWatcher;

        // A deleted definition is not read. The null path makes Path.GetDirectoryName and
        // Path.GetFileName return null, so any existing watcher is removed and no new one is
        // created.
        string filePath =
            proxyComponentDefinition.IsDeleted
            ? null!
            : _externalDocumentAttributesSerializer.ReadFrom(proxyComponentDefinition);

        string? directory = Path.GetDirectoryName(filePath);
        string? filename = Path.GetFileName(filePath);
        if(_externalDocumentWatchers.TryGetValue(proxyComponentDefinition, out sketchupComponentWatcher))
        {
            // Example: a path of C:\Docs\plan.dwg gives directory C:\Docs and file name plan.dwg.
            // If the existing watcher has exactly that Path and Filter it is kept; otherwise it is
            // torn down and rebuilt below.
            if(directory == sketchupComponentWatcher.Path && filename == sketchupComponentWatcher.Filter)
            {
                // watcher config did not change
                return;
            }
            else
            {
                // deactivate old file system watcher
                _logger.LogDebug($"Deactivating filesystem watcher for {proxyComponentDefinition} -> {sketchupComponentWatcher.Path} / {sketchupComponentWatcher.Filter}");
                sketchupComponentWatcher.Deactivate();
                sketchupComponentWatcher.Dispose();
                _externalDocumentWatchers.Remove(proxyComponentDefinition);
            }
        }

        // A watcher is created only when both parts are non-empty, so a path with no directory
        // part, or one ending in a separator, leaves the definition unwatched.
        if(!string.IsNullOrEmpty(directory) && !string.IsNullOrEmpty(filename))
        {
            // activate new file system watcher
            _logger.LogDebug($"Activating filesystem watcher for {proxyComponentDefinition} -> {directory} / {filename}");

            IFileSystemWatcher watcher = _fileSystemProvider.CreateFileSystemWatcher(directory!,
                filename!, WatcherSpecs.None);
            _externalDocumentWatchers[proxyComponentDefinition] = watcher;

            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite
                                   | NotifyFilters.CreationTime;

            // Each handler captures the definition, so every event is tied to the definition that
            // owned the path when this watcher was built.
            watcher.Changed += (sender, args) => { UpdateProxyComponent(proxyComponentDefinition, args); };

            // Created events also trigger the update, but only on macOS; on other systems only
            // Changed does.
            if(OperatingSystem.IsMacOS())
            {
                watcher.Created += (sender, args) =>
                {
                    UpdateProxyComponent(proxyComponentDefinition, args);
                };
            }

            // Error and Deleted are only logged and leave the watcher and the map untouched.
            watcher.Error += (sender, args) =>
            {
                _logger.LogDebug($"'Error' Event for watched file \"{watcher.Path}\": {args.GetException()}");
            };

            watcher.Deleted += (sender, args) =>
            {
                _logger.LogDebug($"'Deleted' Event for watched file: {args.FullPath}");
            };

            // Activation comes last, after the notify filter and all handlers are in place.
            watcher.Activate();
        }
    }

    private void ActivateDocument(string documentPath)
    {
        _logger.LogDebug("Activating document with path: " + documentPath);
        _sketchup.OpenFile(documentPath);
    }
}
