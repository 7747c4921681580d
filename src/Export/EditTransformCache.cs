using System;
using System.Collections.Generic;
using System.Linq;
using Eltador.Cad.Documents;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Controls the edit transform cache for all models that are opened and
/// registers itself as an observer of those models.
/// </summary>
public class EditTransformCache : IEditTransformCache, IModelObserver
{
    private readonly ILogger _logger;

    private readonly ISketchupDocuments _documents;
    /// <summary>
    /// There is one cache per open document. Entries are added when a document opens and dropped
    /// when it closes.
    /// </summary>
    private readonly Dictionary<SketchupDocument, ModelEditTransfromCache> _transformCache = new();

    public EditTransformCache(ISketchupDocuments documents, ILogger logger)
    {
        _logger = logger;

        _documents = documents;
        _documents.DocumentOpening += OnDocumentOpening;
        _documents.DocumentClosing += OnDocumentClosing;
    }

    private void OnDocumentOpening(object sender, DocumentOpenedEventArgs e)
    {
        var document = (SketchupDocument)e.Document;
        var model = document.Model;

        // Dictionary.Add throws if the same document is opened again without closing first.
        _transformCache.Add(document, new ModelEditTransfromCache());
        // Registering as observer lets active-path changes, undo and redo call Update.
        model.AddObserver(this);
    }

    private void OnDocumentClosing(object sender, DocumentClosedEventArgs e)
    {
        var document = (SketchupDocument)e.Document;
        // After this, GetEditTransform returns identity for definitions of this document.
        _transformCache.Remove(document);
    }

    public dmat4 GetEditTransform(IEntitiesHost entitiesHost)
    {
        // The model itself is an IEntitiesHost, but it's transform is always identity,
        // so just handle the component definition hosts here
        if (entitiesHost is not IComponentDefinition definition)
        {
            return dmat4.Identity;
        }

        var document = _documents.GetDocument(definition.Model);
        if (!_transformCache.TryGetValue(document, out var cache))
        {
            return dmat4.Identity;
        }

        if (!cache.GlobalTransforms.TryGetValue(definition, out var globalTransform))
        {
            // If we don't know a global transform for this definition yet,
            // it is assumed to be identity.
            return dmat4.Identity;
        }

        return globalTransform;
    }

    private void Update(IModel model)
    {
        var document = _documents.GetDocument(model);
        // The indexer throws if the document never passed through OnDocumentOpening.
        var cache = _transformCache[document];
        var lastActivePath = cache.LastActivePath;
        var globalTransforms = cache.GlobalTransforms;

        var currentActivePath = model.ActivePath;
        // Example: last path [A, B, C] and current path [A, B, D] give 2, so the definitions of A
        // and B keep their transforms.
        var commonPrefixLength = GetCommonPrefixLength(lastActivePath, currentActivePath);
        if (commonPrefixLength == 0)
        {
            // The root changed so all edit transforms that we know are relative to
            // other roots => drop the cache
            globalTransforms.Clear();
        }
        else
        {
            // The root node didn't change. The edit transforms along the common
            // prefix are still valid, all others are dropped
            var stillValidDefinitions =
                lastActivePath.Take(commonPrefixLength)
                              .Select(GetDefinition)
                              .ToHashSet();

            // ToList takes a snapshot of the keys, so removing entries does not change the
            // collection being enumerated.
            foreach (var definition in globalTransforms.Keys.Where(x => !stillValidDefinitions.Contains(x)).ToList())
            {
                globalTransforms.Remove(definition);
            }
        }

        // If we are not in the model root anymore add the new definition and global transform
        // (for some reason definitions use global transforms as edit transform)
        if (currentActivePath.Length > 0)
        {
            // Only the innermost definition is written. Outer definitions keep the value recorded
            // when they were innermost.
            var currentNode = currentActivePath.Last();
            var currentDefinition = GetDefinition(currentNode);
            globalTransforms[currentDefinition] = model.EditTransform;
        }

        // Going more than one level deeper at once leaves the levels in between without an entry,
        // so they read as identity.
        if (currentActivePath.Length > commonPrefixLength + 1)
        {
            _logger.LogWarning($"Active Path changed from {Format(lastActivePath)} to {Format(currentActivePath)}");
        }

        // This is stored last so the next Update compares against the path just handled.
        _transformCache[document].LastActivePath = currentActivePath;
    }

    private int GetCommonPrefixLength(IEntity[] path1, IEntity[] path2)
    {
        var maximumLength = Math.Min(path1.Length, path2.Length);
        for (int i = 0; i < maximumLength; i++)
        {
            // The static Equals also copes with null elements.
            if (!Equals(path1[i], path2[i]))
            {
                return i;
            }
        }

        return maximumLength;
    }

    private IComponentDefinition GetDefinition(IEntity entity)
    {
        if (entity is IGroup group)
        {
            return group.Definition;
        }

        // Any entity that is not a group is cast to a component instance. Other types throw
        // InvalidCastException.
        return ((IComponentInstance)entity).Definition;
    }

    private string Format(IEnumerable<IEntity> activePath)
    {
        return string.Join(" -> ", activePath);
    }

    /// <summary>
    /// Class that contains data about a specific model.
    /// </summary>
    private class ModelEditTransfromCache
    {
        /// <summary>
        /// Gets or sets the last active path of the model we know.
        /// </summary>
        public IEntity[] LastActivePath { get; set; } = Array.Empty<IEntity>();

        /// <summary>
        /// Gets a dictionary that maps from a definition to its global transform.
        /// </summary>
        /// <remarks>
        /// Sketchup calls the global transform the edit transform and uses them
        /// in sketchup as edit transform. (Edit transform is relative to the node one level above.)
        /// </remarks>
        public Dictionary<IComponentDefinition, dmat4> GlobalTransforms { get; } =
            new Dictionary<IComponentDefinition, dmat4>();
    }

    #region IModelObserver

    /// <inheritdoc />
    public void OnActivePathChanged(IModel model)
    {
        Update(model);
    }

    /// <inheritdoc />
    public void OnPreSaveModel(IModel model)
    {
    }

    /// <inheritdoc />
    public void OnPostSaveModel(IModel model)
    {
    }

    /// <inheritdoc />
    public void OnTransactionAbort(IModel model)
    {
    }

    /// <inheritdoc />
    public void OnTransactionCommit(IModel model)
    {
    }

    /// <inheritdoc />
    public void OnTransactionEmpty(IModel model)
    {
    }

    /// <inheritdoc />
    public void OnTransactionRedo(IModel model)
    {
        // Undo and redo run Update again so the cache follows the model's active path afterwards.
        Update(model);
    }

    /// <inheritdoc />
    public void OnTransactionStart(IModel model)
    {
    }

    /// <inheritdoc />
    public void OnTransactionUndo(IModel model)
    {
        Update(model);
    }

    #endregion
}
