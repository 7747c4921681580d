/*
 * Keeps an in-memory copy of data objects that are stored as string values in the model's
 * attribute dictionaries, keyed by a Guid and a scope, and reports added, modified and removed
 * objects through DataObjectsModified. When a document opens, it reads every matching dictionary,
 * caches the values and attaches itself as a model observer and a dictionary observer. Entity
 * change and erase callbacks only set a per-document flag. On transaction commit, undo or redo,
 * that flag or any newly appearing dictionary triggers a full reread, a diff against the cache and
 * a queued event. Reads are served from the cache under a reader-writer lock. Writes and deletes
 * run as undoable model operations on the dispatcher and reach the cache only through that commit
 * path.
 */
#nullable enable

using Eltador.Async;
using Eltador.Cad.Documents;
using Eltador.Cad.EmbeddedData;
using Eltador.Localization;
using Eltador.Sketchup.Plugin.Configuration;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;
using System.Threading;

namespace Eltador.Sketchup.Plugin;

/// <summary>
/// Handles document objects embedded direcly in .skp files as attributes using SketchUp's native observers.
/// </summary>
/// <remarks>
/// This implementation only works, if the document data are modified *after* opening the document. 
/// </remarks> 
public class SketchupEmbeddedDataObjects 
    : ICadEmbeddedDataObjects, IModelObserver, IEntityObserver
{
    /// <summary>
    /// A character used as a separator between the name and scope of an attribute dictionary.
    /// </summary>
    internal const char ScopeSeparator = '*';

    /// <summary>
    /// State kept for each open document. It is created in OnDocumentOpening and removed in
    /// OnDocumentClosing, so any lookup for a document that is not open fails.
    /// </summary>
    private class PerDocumentData
    {
        /// <summary>
        /// Dictionaries this instance already observes. OnTransactionCommit compares against this
        /// set to find dictionaries created since the last read.
        /// </summary>
        public HashSet<IAttributeDictionary> ObservedDictionaries { get; set; }
        /// <summary>
        /// Set to true by OnChangeEntity or OnEraseEntity. Cleared on abort or after a reread, so
        /// only commits that follow an attribute change pay for a full reread.
        /// </summary>
        public bool IsAttributeModified { get; set; }
        /// <summary>
        /// Snapshot of every value, keyed by Guid and scope (the empty string is the unscoped
        /// dictionary). It is replaced as a whole in UpdateAllData rather than edited.
        /// </summary>
        public Dictionary<(Guid Name, string Scope), string> CachedData { get; set; }
    }

    /// <summary>
    /// Guards _documentData and each PerDocumentData. Observer callbacks and document events take
    /// the write lock; the Get methods take the read lock.
    /// </summary>
    private readonly ReaderWriterLockSlim _dataLock = new();
    private readonly Dictionary<ICadDocument, PerDocumentData> _documentData = new();
    private readonly string _dictionaryName;
    private readonly ICadDispatcher _dispatcher;
    private readonly ISketchupDocuments _documents;
    private readonly ISynchronizedEventQueue _eventQueue;

    public event EventHandler<DataObjectsModifiedEventArgs>? DataObjectsModified;

    /// <summary>
    /// Matches the base dictionary and every "name*scope" dictionary. If the model has no
    /// dictionaries, the result is an empty array rather than null.
    /// </summary>
    private IAttributeDictionary[] GetAllAttributeDictionaries(IModel model)
    {
        return model.AttributeDictionaries?
                .Where(dictionary => dictionary.Name == _dictionaryName || dictionary.Name.StartsWith($"{_dictionaryName}{ScopeSeparator}"))
                .ToArray()
            ?? Array.Empty<IAttributeDictionary>();
    }

    private Dictionary<(Guid Name, string Scope), string> ReadAllData(
        IAttributeDictionary[] attributeDictionaries)
    {
        var data = new Dictionary<(Guid Name, string Scope), string>();

        foreach (var dictionary in attributeDictionaries)
        {
            string scope = GetScope(dictionary);

            foreach (var name in dictionary.GetKeys())
            {
                // Keys must parse as Guids, because Guid.Parse throws on any other key.
                // Dictionary.Add throws if the same Guid and scope pair occurs twice.
                data.Add((Guid.Parse(name), scope), dictionary[name]);
            }
        }

        return data;
    }

    private void ObserveAttributeDictionaries(IModel model, IAttributeDictionary[] attributeDictionaries)
    {
        // With nothing to observe, this return also skips re-registering the model observer.
        if (attributeDictionaries.Length == 0) return;

        foreach (var dictionary in attributeDictionaries)
        {
            dictionary.AddObserver(this);
        }

        // Re-registers this instance as a model observer by removing it and adding it again, after
        // the new dictionary observers have been attached.
        MoveModelObserverToTheEnd(model);
    }

    /// <summary>
    /// Inverse of GetDictionaryName. With _dictionaryName "D", the name "D" gives "" and "D*s1"
    /// gives "s1" by slicing after the name plus one separator character.
    /// </summary>
    private string GetScope(IAttributeDictionary dictionary)
    {
        return dictionary.Name == _dictionaryName
            ? string.Empty
            : dictionary.Name[(_dictionaryName.Length + 1)..];
    }

    private string GetDictionaryName(string scope)
    {
        return scope == string.Empty
            ? _dictionaryName
            : $"{_dictionaryName}{ScopeSeparator}{scope}";
    }

    /// <summary>
    /// Diffs the new snapshot against the cached one. For example, cache {A:"1", B:"2"} and data
    /// {A:"1", B:"3", C:"4"} give C added, B modified and nothing removed. The document must
    /// already be in _documentData, because the indexer throws otherwise.
    /// </summary>
    private void UpdateAllData(
        ICadDocument document,
        Dictionary<(Guid Name, string Scope), string> data)
    {
        var cache = _documentData[document];

        var addedData = data
            .Where(x => !cache.CachedData.ContainsKey(x.Key))
            .Select(x => new DataObject(
                new DataObjectIdentifier(document, x.Key.Name, x.Key.Scope),
                x.Value))
            .ToArray();

        var modifiedData = data
            .Where(x => cache.CachedData.TryGetValue(x.Key, out string? value) && value != x.Value)
            .Select(x => new DataObject(
                new DataObjectIdentifier(document, x.Key.Name, x.Key.Scope),
                x.Value))
            .ToArray();

        var removedData = cache.CachedData
            .Where(x => !data.ContainsKey(x.Key))
            .Select(x => new DataObjectIdentifier(document, x.Key.Name, x.Key.Scope))
            .ToArray();

        var eventArgs = new DataObjectsModifiedEventArgs(document, addedData, modifiedData, removedData);
        // The cache is replaced even when nothing changed, so the next diff starts from the latest
        // read.
        cache.CachedData = data;

        if (HasChanges(eventArgs))
        {
            // The event is queued only when at least one of the three lists is non-empty.
            _eventQueue.Invoke(DataObjectsModified, this, eventArgs);
        }
    }

    public void OnActivePathChanged(IModel model)
    {
    }

    public void OnPreSaveModel(IModel model)
    {
    }

    public void OnPostSaveModel(IModel model)
    {
    }

    public void OnTransactionAbort(IModel model)
    {
        _dataLock.EnterWriteLock();
        try
        {
            var document = _documents.GetDocument(model);
            // An aborted transaction discards the pending change mark, so no reread follows.
            _documentData[document].IsAttributeModified = false;
        }
        finally
        {
            _dataLock.ExitWriteLock();
        }
    }

    public void OnTransactionCommit(IModel model)
    {
        _dataLock.EnterWriteLock();
        try
        {
            var document = _documents.GetDocument(model);
            var data = _documentData[document];

            // Dictionaries are collected again on every commit, because new scoped dictionaries
            // can be created by StoreData without any entity-change callback.
            var attributeDictionaries = GetAllAttributeDictionaries(model);
            var newDictionaries = attributeDictionaries
                .Where(dictionary => !data.ObservedDictionaries.Contains(dictionary))
                .ToArray();

            // Skips the reread when no dictionary appeared and no observed entity changed since
            // the last read.
            if (newDictionaries.Length == 0 && !data.IsAttributeModified) return;

            var all = ReadAllData(attributeDictionaries);

            ObserveAttributeDictionaries(model, newDictionaries);
            data.IsAttributeModified = false;
            // The observed set is rebuilt from the current dictionaries, so dictionaries that
            // disappeared drop out of it.
            data.ObservedDictionaries = new(attributeDictionaries);
            UpdateAllData(document, all);
        }
        finally
        {
            _dataLock.ExitWriteLock();
        }
    }

    private void MoveModelObserverToTheEnd(IModel model)
    {
        model.RemoveObserver(this);
        model.AddObserver(this);
    }

    public void OnTransactionEmpty(IModel model)
    {
    }

    /// <summary>
    /// Undo and redo can change attribute values, so they reuse the commit path, including its
    /// early exit when nothing is marked.
    /// </summary>
    public void OnTransactionRedo(IModel model)
    {
        OnTransactionCommit(model);
    }

    public void OnTransactionStart(IModel model)
    {
    }

    public void OnTransactionUndo(IModel model)
    {
        OnTransactionCommit(model);
    }

    /// <summary>
    /// Only marks the owning document. The actual read is deferred to the next transaction end.
    /// </summary>
    public void OnChangeEntity(IEntity entity)
    {
        _dataLock.EnterWriteLock();
        try
        {
            var document = _documents.GetDocument(entity.Model);
            _documentData[document].IsAttributeModified = true;
        }
        finally
        {
            _dataLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// Every document is marked, because this handler does not look up which document the erased
    /// entity belongs to.
    /// </summary>
    public void OnEraseEntity(IEntity entity)
    {
        _dataLock.EnterWriteLock();
        try
        {
            foreach (PerDocumentData data in _documentData.Values)
            {
                data.IsAttributeModified = true;
            }
        }
        finally
        {
            _dataLock.ExitWriteLock();
        }
    }

    public SketchupEmbeddedDataObjects(
        EmbeddedDataObjectConfiguration configuration,
        ICadDispatcher dispatcher,
        ISketchupDocuments documents,
        ISynchronizedEventQueue eventQueue)
    {
        _dictionaryName = configuration.DictionaryName;
        _dispatcher = dispatcher;
        _documents = documents;
        _eventQueue = eventQueue;

        documents.DocumentOpening += OnDocumentOpening;
        documents.DocumentClosing += OnDocumentClosing;
    }

    /// <summary>
    /// The model and dictionaries are read and observed outside the lock; only the insertion into
    /// _documentData is locked.
    /// </summary>
    private void OnDocumentOpening(object? sender, DocumentOpenedEventArgs e)
    {
        var document = (SketchupDocument)e.Document;
        var model = document.Model;
        model.AddObserver(this);

        IAttributeDictionary[] attributeDictionaries = GetAllAttributeDictionaries(model);
        var cachedData = ReadAllData(attributeDictionaries);
        // Attaching to all dictionaries here matches ObservedDictionaries below, so the first
        // commit finds no new ones.
        ObserveAttributeDictionaries(model, attributeDictionaries);

        var data = new PerDocumentData
        {
            ObservedDictionaries = new(attributeDictionaries),
            IsAttributeModified = false,
            CachedData = cachedData
        };

        _dataLock.EnterWriteLock();
        try
        {
            _documentData[document] = data;
        }
        finally
        {
            _dataLock.ExitWriteLock();
        }
    }

    private void OnDocumentClosing(object? sender, DocumentClosedEventArgs e)
    {
        _dataLock.EnterWriteLock();
        try
        {
            _documentData.Remove(e.Document);
        }
        finally
        {
            _dataLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// Returns the cached snapshot, not the live dictionaries. Changes appear here only after a
    /// transaction has been processed.
    /// </summary>
    public DataObject[] GetAllStoredData(ICadDocument document)
    {
        _dataLock.EnterReadLock();
        try
        {
            var data = GetVerifiedData(document);
            return data.CachedData
                .Select(x => new DataObject(
                    new DataObjectIdentifier(document, x.Key.Name, x.Key.Scope),
                    x.Value))
                .ToArray();
        }
        finally
        {
            _dataLock.ExitReadLock();
        }
    }

    /// <summary>
    /// Returns null when the Guid and scope pair is not cached, for example when a value was
    /// written but its transaction has not yet been processed.
    /// </summary>
    public DataObject? GetStoredData(DataObjectIdentifier dataObjectId)
    {
        _dataLock.EnterReadLock();
        try
        {
            var data = GetVerifiedData(dataObjectId.Document);
            return data.CachedData.TryGetValue((dataObjectId.Id, dataObjectId.Scope), out var value)
                ? new DataObject(dataObjectId, value)
                : null;
        }
        finally
        {
            _dataLock.ExitReadLock();
        }
    }

    public async Task StoreDataAsync(DataObject dataObject)
    {
        await _dispatcher.InvokeAndFlushAsync(
            _eventQueue,
            () => StoreData(dataObject),
            DispatchSource.Remote);
    }

    /// <summary>
    /// Writes the value under the scope's dictionary as one named undoable operation. The Guid
    /// string form used as the key is what ReadAllData parses back.
    /// </summary>
    private void StoreData(DataObject dataObject)
    {
        var model = GetVerifiedModel(dataObject.Id.Document);
        model.RunOperation(SketchUp.EmbeddeData_SaveUndoStep_Name, () =>
        {
            var dictionaryName = GetDictionaryName(dataObject.Id.Scope);
            // The second argument is true here, while DeleteData passes false and handles a null
            // result.
            var dictionary = model.AttributeDictionary(dictionaryName, true);
            dictionary[dataObject.Id.Id.ToString()] = dataObject.Data;
        });
    }

    public async Task DeleteDataAsync(DataObjectIdentifier dataObjectId)
    {
        await _dispatcher.InvokeAndFlushAsync(
            _eventQueue,
            () => DeleteData(dataObjectId),
            DispatchSource.Remote);
    }

    private void DeleteData(DataObjectIdentifier dataObjectId)
    {
        var model = GetVerifiedModel(dataObjectId.Document);

        model.RunOperation(SketchUp.EmbeddedData_DeleteUndoStep_Name, () =>
        {
            var dictionaryName = GetDictionaryName(dataObjectId.Scope);
            var dictionary = model.AttributeDictionary(dictionaryName, false);
            // Throws when the scope's dictionary is absent or when DeleteKey returns null for this
            // key.
            if (dictionary?.DeleteKey(dataObjectId.Id.ToString()) is null)
            {
                throw new ArgumentException(
                    $"Embedded object doesn't exist.",
                    nameof(dataObjectId));
            }
        });
    }

    private static bool HasChanges(DataObjectsModifiedEventArgs e)
    {
        return e.Added.Any() || e.Modified.Any() || e.Removed.Any();
    }

    /// <summary>
    /// Closed documents and documents without cached state both raise DocumentClosedException. The
    /// cast throws for non-SketchUp documents.
    /// </summary>
    private PerDocumentData GetVerifiedData(ICadDocument document)
    {
        var doc = (SketchupDocument)document;
        if (doc.IsClosed)
            throw new DocumentClosedException(doc);

        if (!_documentData.TryGetValue(document, out PerDocumentData? value))
            throw new DocumentClosedException(doc);

        return value;
    }

    /// <summary>
    /// Write paths check access on the document itself rather than the cache, then hand back its
    /// live model.
    /// </summary>
    private IModel GetVerifiedModel(ICadDocument document)
    {
        var doc = (SketchupDocument)document;
        doc.VerifyAccess();
        return doc.Model;
    }
}
