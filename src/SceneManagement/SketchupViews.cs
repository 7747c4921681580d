/*
 * Maintains a map from pages to view objects for each open document and exposes them as CAD views.
 * Opening a document registers the page observer and builds the initial map; closing drops it.
 * Page callbacks then keep the map in step, creating, removing or renaming views and raising the
 * matching events through the synchronized event queue. The async methods run model access through
 * the dispatcher and check document access first. The batch rendering page gets no view when pages
 * are collected or added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eltador.Async;
using Eltador.Cad.Documents;
using Eltador.Cad.RenderingSync;
using Eltador.Cad.Views;
using Eltador.Localization;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin.SceneManagement;

public class SketchupViews : ISketchupViews, IPagesObserver
{
    private readonly ICadDispatcher _dispatcher;
    private readonly ISketchupDocuments _documents;
    private readonly SketchupViewFactory _viewFactory;
    private readonly NativeViewEditor _nativeViewEditor;
    private readonly ISynchronizedEventQueue _eventQueue;
    private readonly ILogger _logger;

    /// <summary>
    /// The outer key is the document and the inner key the page. The inner map exists from opening
    /// to closing, and a lookup for any other document throws KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<ICadDocument, Dictionary<IPage, SketchupView>> _allViews = [];

    public SketchupViews(ICadDispatcher dispatcher, ISketchupDocuments documents, SketchupViewFactory viewFactory,
        NativeViewEditor nativeViewEditor, ISynchronizedEventQueue eventQueue, ILogger logger)
    {
        _dispatcher = dispatcher;
        _documents = documents;
        _viewFactory = viewFactory;
        _nativeViewEditor = nativeViewEditor;
        _eventQueue = eventQueue;
        _logger = logger;

        _documents.DocumentOpening += OnDocumentOpening;
        _documents.DocumentClosing += OnDocumentClosing;
    }

    public bool SupportsApiViewEditing => true;

    public event EventHandler<ViewAddedEventArgs>? ViewAdded;
    public event EventHandler<ViewRemovedEventArgs>? ViewRemoved;
    public event EventHandler<ViewChangedEventArgs>? ViewChanged;
    public event EventHandler<OpenViewPanelRequestedEventArgs>? OpenViewPanelRequested;

    private void OnDocumentOpening(object? sender, DocumentOpenedEventArgs e)
    {
        SketchupDocument skpDoc = (SketchupDocument)e.Document;
        IModel model = skpDoc.Model;
        model.Pages.AddObserver((IPagesObserver)this);
        CollectAllViews(skpDoc, model);
    }

    private void OnDocumentClosing(object? sender, DocumentClosedEventArgs e)
    {
        SketchupDocument document = (SketchupDocument)e.Document;
        _allViews.Remove(document);
    }

    private void CollectAllViews(SketchupDocument document, IModel model)
    {
        // Pages are copied with ToArray before filtering. Assigning through the indexer replaces
        // any map built earlier for the same document.
        Dictionary<IPage, SketchupView> views =
            model.Pages.ToArray().Where(page => !IsIgnored(page)).ToDictionary(x => x, x => _viewFactory.CreateView(document, x));
        _allViews[document] = views;
    }

    public async Task<ICadView[]> GetAllViewsAsync(ICadDocument document)
    {
        // Access verification and the map read both happen inside the dispatcher call. The values
        // are copied to an array, so callers never hold the live collection.
        ICadView[] views = await _dispatcher.InvokeAsync(() =>
        {
            VerifyAccess(document);
            return _allViews[document].Values.ToArray();
        });

        return views;
    }

    public Task<bool> CanCreateViewAsync(ICadDocument document, ProjectionState projectionState)
    {
        return Task.FromResult(true);
    }

    public async Task CreateViewAsync(ViewportSnapshot viewportSnapshot, string viewName)
    {
        // On macOS the application is activated before the native view is created through the
        // dispatcher.
        if(OperatingSystem.IsMacOS())
        {
            MacOsApplication.Activate();
        }

        await _dispatcher.InvokeAndFlushAsync(_eventQueue, () =>
           {
               IModel model = GetVerifiedModel(viewportSnapshot.Document);
               _nativeViewEditor.CreateNativeView(model, viewName, viewportSnapshot.Camera, viewportSnapshot.SunPosition);
           });
    }

    public Task<ViewNameValidationResult> ValidateViewNameAsync(string name)
    {
        // Names of up to 30000 characters pass, while 30001 or more fail with the limit formatted
        // into the message. No other check is made, so an empty name is valid.
        if(name.Length > 30000)
        {
            return Task.FromResult(new ViewNameValidationResult
            {
                IsNameValid = false,
                ErrorMessage = string.Format(ViewManagement.InvalidName_NameToLongError_Body, 30000)
            });
        }
        else
        {
            return Task.FromResult(new ViewNameValidationResult { IsNameValid = true });
        }
    }

    public ISketchupView Get(IPage page)
    {
        IModel model = page.Model;
        SketchupDocument document = _documents.GetDocument(model);
        return _allViews[document][page];
    }

    public void OnContentsModified(IPages pages)
    {
        _logger.LogDebug($"OnContentsModified {pages}");
        SketchupDocument document = _documents.GetDocument(pages.Parent);
        // Every view is compared with its page. A page renamed from Scene 1 to Front sets the
        // view's name to Front and queues ViewChanged with OldName Scene 1. Views whose names
        // already match raise nothing.
        foreach((IPage skpPage, SketchupView view) in _allViews[document])
        {
            string skpName = skpPage.Name;
            string viewName = view.Name;
            if(skpName != viewName)
            {
                view.Name = skpName;
                _eventQueue.Invoke(ViewChanged, this, new ViewChangedEventArgs { View = view, OldName = viewName });
            }
        }
    }

    public void OnElementAdded(IPages pages, IPage page)
    {
        _logger.LogDebug($"OnElementAdded {page}");
        if(IsIgnored(page))
        {
            return;
        }

        SketchupDocument document = _documents.GetDocument(page.Model);
        SketchupView view = _viewFactory.CreateView(document, page);
        // The indexer overwrites any view already stored for this page instead of throwing.
        _allViews[document][page] = view;
        _eventQueue.Invoke(ViewAdded, this, new ViewAddedEventArgs { View = view });
    }

    public void OnElementRemoved(IPages pages, IPage page)
    {
        _logger.LogDebug($"OnElementRemoved {page}");
        SketchupDocument document = _documents.GetDocument(page.Model);
        // The lookup covers pages that never had a view, such as the ignored batch rendering page,
        // so ViewRemoved fires only for pages that had one.
        if(_allViews[document].TryGetValue(page, out SketchupView? view))
        {
            _allViews[document].Remove(page);
            _eventQueue.Invoke(ViewRemoved, this, new ViewRemovedEventArgs { View = view });
        }
    }

    private void VerifyAccess(ICadDocument document)
    {
        GetVerifiedModel(document);
    }

    private IModel GetVerifiedModel(ICadDocument document)
    {
        SketchupDocument skpDocument = (SketchupDocument)document;
        skpDocument.VerifyAccess();
        return skpDocument.Model;
    }

    private bool IsIgnored(IPage page)
    {
        // The match is on the exact page name and is applied only on collection and addition. A
        // page renamed to this name afterwards keeps its view.
        return page.Name == "__Eltador_BatchRendering_Page";
    }
}
