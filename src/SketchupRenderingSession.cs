/*
 * Keeps a live rendering viewport in step with an open SketchUp model. A full export builds the
 * world tree, materials, camera, sun and section plane. After that, the class is registered as
 * observer on the model and its parts, and it gathers entity, material and layer notifications
 * into one pending change set per transaction. When a transaction commits, or is undone or redone,
 * the gathered changes are applied to the shared world and materials collections and a fresh
 * snapshot goes to the viewport, while camera, sun, resolution and section plane changes are
 * pushed directly. Initialize starts the session by switching to a document, and Close, or Dispose
 * which dispatches Close, resets the rendering state, clears the world and detaches the observers.
 */
using Eltador.Cad;
using Eltador.Cad.Assets;
using Eltador.Cad.Bim;
using Eltador.Cad.Documents;
using Eltador.Cad.ExportedWorld;
using Eltador.Cad.Materials;
using Eltador.Cad.RenderingSync;
using Eltador.Cad.Views;
using Eltador.Localization;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.Plugin.Observers;
using Eltador.Sketchup.Plugin.SceneManagement;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;
using Eltador.WorldExport;
using GlmSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Eltador.Sketchup.Plugin;

/// <summary>
/// Acts both as the session object handed to callers and as the single observer object registered
/// on the SketchUp model, its view, shadow info, definitions, entities, materials, layers and
/// rendering options. It also receives the application's frame changes. The rendering state
/// provider's RenderedDocument decides which document's notifications are acted on.
/// </summary>
public class SketchupRenderingSession : ICadRenderingSession,
    IModelObserver, IViewObserver, IShadowInfoObserver, IToolsObserver, IDefinitionsObserver,
    IEntitiesObserver, IMaterialsObserver, ILayersObserver, IRenderingOptionsObserver, IFrameChangeObserver
{
    /// <summary>
    /// Maps each known material to its id, so a removal can still be reported after SketchUp has
    /// invalidated the material. It is rebuilt from the new model in SwitchToModel and extended in
    /// OnMaterialAdd.
    /// </summary>
    private readonly Dictionary<IMaterial, EntityId> _materialIds = [];
    private readonly ICadDispatcher _dispatcher;
    private readonly CurrentRenderingStateProvider _currentRenderingStateProvider;
    private readonly ISketchupDocuments _documents;
    private readonly ISketchupViews _views;
    private readonly ISynchronizedLiveViewport _liveViewport;
    private readonly ILogger _logger;
    private readonly IModifiableWorldTree _world;
    private readonly IModifiableMaterialsCollection _materials;
    private readonly SketchupGeometryParser _geometryParser;
    private readonly ISketchupMaterialParser _materialParser;
    private readonly ISketchupViewParser _viewParser;
    private readonly ISketchupShadowInfoParser _shadowInfoParser;
    private readonly SketchupTransactionExecutor _transactionExecutor;
    private readonly RenderInstancesObserver _renderInstancesObserver;
    private readonly ISketchupExportIdGenerator _exportIdGenerator;
    private readonly AssetModificator _assetModificator;
    private readonly SketchupSectionPlaneParser _sectionPlaneParser;
    private readonly ISketchup _sketchup;
    /// <summary>
    /// The view the view observer is currently attached to. OnActiveToolChanged swaps it when the
    /// model's active view object changes, and UnregisterModelObservers detaches from it.
    /// </summary>
    private IView _latestView;
    /// <summary>
    /// The model being observed and exported. It stays null until RegisterObservers runs from the
    /// first SwitchToModel, which is why OnFrameChange, OnCurrentRenderingStateChanged and
    /// UnregisterModelObservers check it for null.
    /// </summary>
    private IModel _model;
    /// <summary>
    /// Changes gathered since the last transaction start. It is null when nothing is pending, and
    /// GetTransactionChanges creates it on first use.
    /// </summary>
    private SketchupTransactionChanges _transactionChanges;
    private readonly CancellationToken _cancellationToken;
    /// <summary>
    /// Last resolution sent to the viewport. It starts as null, so the first UpdateResolution call
    /// always sends a value.
    /// </summary>
    private ivec2? _latestViewportResolution;
    /// <summary>
    /// Handle returned by the application-level AddObserver, needed to remove the frame change
    /// observer in UnregisterObservers.
    /// </summary>
    private readonly int _frameChangeObserverId;
    /// <summary>
    /// Last section plane sent to the viewport, so UpdateSectionPlane sends only real changes. It
    /// starts as no plane.
    /// </summary>
    private SectionPlane _latestSectionPlane = new NoSectionPlane();
    /// <summary>
    /// Set while a DisableObservers scope is open. Only OnViewChanged, OnShadowInfoChanged and
    /// OnFrameChange check it. Entity, material, layer and transaction notifications are still
    /// recorded.
    /// </summary>
    private bool _observersAreDisabled;
    /// <summary>
    /// When false, Initialize starts PollResolutionAsync to read the viewport size once a second.
    /// </summary>
    private readonly bool _areViewportResolutionEventsWorking;
    /// <summary>
    /// Set when a definition's entities observer is attached after the model observer. The next
    /// commit then re-attaches the model observer.
    /// </summary>
    private bool _entitiesObserversAddedAfterModelObserver;

    /// <summary>
    /// Only stores the collaborators and subscribes to events. No model is observed until
    /// Initialize calls SwitchToModel.
    /// </summary>
    public SketchupRenderingSession(
        ICadDispatcher dispatcher,
        CurrentRenderingStateProvider currentRenderingStateProvider,
        ISketchupDocuments documents,
        ISketchupViews views,
        ISynchronizedLiveViewport liveViewport,
        CancellationToken cancellationToken,
        ILogger logger,
        IModifiableWorldTree world,
        IModifiableMaterialsCollection materials,
        SketchupGeometryParser geometryParser,
        ISketchupMaterialParser materialParser,
        ISketchupViewParser viewParser,
        ISketchupShadowInfoParser shadowInfoParser,
        SketchupTransactionExecutor transactionExecutor,
        RenderInstancesObserver renderInstancesObserver,
        ISketchupExportIdGenerator exportIdGenerator,
        AssetModificator assetModificator,
        SketchupSectionPlaneParser sectionPlaneParser,
        ISketchup sketchup)
    {
        _dispatcher = dispatcher;
        _currentRenderingStateProvider = currentRenderingStateProvider;
        _documents = documents;
        _views = views;
        _liveViewport = liveViewport;
        _cancellationToken = cancellationToken;
        _logger = logger;
        _world = world;
        _materials = materials;
        _geometryParser = geometryParser;
        _materialParser = materialParser;
        _viewParser = viewParser;
        _shadowInfoParser = shadowInfoParser;
        _transactionExecutor = transactionExecutor;
        _renderInstancesObserver = renderInstancesObserver;
        _exportIdGenerator = exportIdGenerator;
        _assetModificator = assetModificator;
        _sectionPlaneParser = sectionPlaneParser;
        _sketchup = sketchup;
        // The host version number is compared against a fixed threshold. At or above it,
        // resolution changes are taken from view notifications. Below it, Initialize polls the
        // resolution.
        _areViewportResolutionEventsWorking = _sketchup.VersionNumber >= 19_20_00_0000;
        // These three subscriptions and the frame observer are removed again in
        // UnregisterObservers, called from Close.
        _renderInstancesObserver.ObserverAttached += OnRenderInstanceObserverAttached;
        _renderInstancesObserver.RenderInstancesUpdated += OnRenderInstancesUpdated;
        _currentRenderingStateProvider.CurrentStateChanged += OnCurrentRenderingStateChanged;
        // Register for PageOptions.ShowTransition.
        _frameChangeObserverId = _sketchup.AddObserver(this);
    }

    /// <summary>
    /// Tears the session down on the UI thread. Dispose dispatches this method there.
    /// </summary>
    public void Close()
    {
        // RenderedDocument is cleared first, so HasOpenRenderedDocument is false for any handler
        // that still runs before the observers are detached below.
        _currentRenderingStateProvider.CurrentState = _currentRenderingStateProvider.CurrentState with
        {
            IsRunning = false,
            IsCapturing = false,
            AreLiveUpdatesPossible = true,
            AreLiveUpdatesEnforced = false,
            RenderedDocument = null,
            LiveViewport = null,
            Session = null
        };

        // Empties the shared world tree and materials collection. Any later SwitchToModel rebuilds
        // them with a full export.
        _world.Clear();
        _materials.Clear();

        UnregisterObservers();
    }

    public async Task ExportViewportAsync()
    {
        // Runs on the UI source and flushes the live viewport's event queue after the action.
        await _dispatcher.InvokeAndFlushAsync(_liveViewport.EventQueue, () =>
        {
            var document = (SketchupDocument)_documents.ActiveDocument;
            // Throws InvalidOperationException when there is no active document or its model is no
            // longer valid.
            if (document is null || !document.Model.IsValid)
            {
                throw new InvalidOperationException();
            }

            ExportDocument(document);
        }, DispatchSource.Ui);
    }

    /// <summary>
    /// Exports the given document, which must be a SketchupDocument accessed from the right thread.
    /// VerifyAccess is called inside the dispatched action.
    /// </summary>
    public async Task ExportDocumentAsync(ICadDocument document)
    {
        await _dispatcher.InvokeAndFlushAsync(_liveViewport.EventQueue, () =>
        {
            var sketchupDocument = (SketchupDocument)document;
            sketchupDocument.VerifyAccess();
            ExportDocument(sketchupDocument);
        }, DispatchSource.Ui);
    }

    /// <summary>
    /// If the document is already rendered, it is re-exported in full. Otherwise rendering switches
    /// to its model, which registers observers and exports it in full. On macOS the file is then
    /// reopened to bring it to the front.
    /// </summary>
    private void ExportDocument(SketchupDocument document)
    {
        if (IsRenderedDocument(document))
        {
            ExecuteFullExport(document);

            TryActivateDocument(document);
            return;
        }

        // On macOS the previous model's observers are detached before switching. On other
        // platforms SwitchToModel registers on the new model directly.
        if (OperatingSystem.IsMacOS())
        {
            // Closing the rendered document crashes SketchUp on MacOS, so we have to keep up with
            // changes to the new model as well.
            UnregisterModelObservers();
        }

        SwitchToModel(document);

        TryActivateDocument(document);
    }

    /// <summary>
    /// Shows a scene in the viewport. The page is selected first. For a document that is not
    /// rendered, this becomes a full switch to that model. For the rendered document, only the
    /// page's visibility, camera and sun are applied.
    /// </summary>
    public async Task ExportViewAsync(ICadView view)
    {
        if (OperatingSystem.IsMacOS())
        {
            // On MacOS the view export can be triggered from Eltador.
            // We must ensure SketchUp is activated first.
            MacOsApplication.Activate();
        }

        await _dispatcher.InvokeAndFlushAsync(_liveViewport.EventQueue, () =>
        {
            var sketchupView = (SketchupView)view;
            sketchupView.VerifyAccess();
            var document = (SketchupDocument)view.Document;
            TryActivateDocument(document);

            var page = sketchupView.Page;

            // Observers are disabled while the page is selected, so the view and frame
            // notifications caused by the selection do not push camera or world updates in
            // between. The state is applied once below.
            using (DisableObservers())
            {
                SelectPageWithoutAnimation(page);
            }

            if (!IsRenderedDocument(document))
            {
                if (OperatingSystem.IsMacOS())
                {
                    UnregisterModelObservers();
                }

                SwitchToModel(document);
                return;
            }

            // From here on the document is the rendered one, so the shared world tree already
            // holds its geometry and only visibility needs to change.
            var model = page.Model;

            var sectionPlane = GetVisibleSectionPlane(model);
            // Returns null when the page stores no hidden state. The view content then carries no
            // world.
            var world = ApplyHiddenEntitiesAndLayers(page);
            // The camera is sent only when the page stores one. Likewise the sun is sent only when
            // the page uses its shadow info.
            var camera = page.UseCamera ? _viewParser.ParseCamera(page.Camera, model.ActiveView) : null;
            var sunPosition = page.UseShadowInfo ? _shadowInfoParser.ParseSunPosition(model.ShadowInfo) : null;

            // Cached so a later UpdateSectionPlane compares against this plane and does not resend
            // it.
            _latestSectionPlane = sectionPlane;
            var viewportContext = ViewportContext.CreateFromView(view);
            var viewContent = new ViewContent
            {
                World = world,
                Camera = camera,
                SunPosition = sunPosition,
                SectionPlane = sectionPlane
            };
            _liveViewport.InitializeContext(viewportContext, viewContent, true);
        }, DispatchSource.Ui);
    }

    /// <summary>
    /// Only on macOS, and only for a document with a non-blank file path, is the file opened again,
    /// which brings it to the front. Unsaved documents are skipped.
    /// </summary>
    private void TryActivateDocument(ICadDocument document)
    {
        var filePath = document.Filepath;
        if (OperatingSystem.IsMacOS() && !string.IsNullOrWhiteSpace(filePath))
        {
            _sketchup.OpenFile(filePath);
        }
    }

    public Task SetReportedViewAsync(ICadView view)
    {
        // The plugin does not support changing the reported view on the fly.
        return Task.FromResult(0);
    }

    /// <summary>
    /// Only the IsCapturing flag is changed. All other state is copied unchanged through the with
    /// expression.
    /// </summary>
    public async Task SetCaptureStateAsync(bool isCapturing)
    {
        await _dispatcher.InvokeAsync(() =>
        {
            _currentRenderingStateProvider.CurrentState = _currentRenderingStateProvider.CurrentState
                with
                {
                    IsCapturing = isCapturing,
                };
        }, DispatchSource.Ui);
    }

    /// <summary>
    /// Each restriction maps to a pair of flags. OnlyForPopUp sets both to false. OnlyForBrowser
    /// sets updates as not possible but enforced. All sets updates as possible and not enforced.
    /// Any other value leaves the state as it is.
    /// </summary>
    public async Task SetLiveUpdatesRestrictionAsync(LiveUpdatesRestriction liveUpdatesRestriction)
    {
        await _dispatcher.InvokeAsync(() =>
        {
            switch (liveUpdatesRestriction)
            {
                case LiveUpdatesRestriction.OnlyForPopUp:
                    _currentRenderingStateProvider.CurrentState = _currentRenderingStateProvider.CurrentState
                        with
                        {
                            AreLiveUpdatesPossible = false,
                            AreLiveUpdatesEnforced = false,
                        };
                    break;
                case LiveUpdatesRestriction.OnlyForBrowser:
                    _currentRenderingStateProvider.CurrentState = _currentRenderingStateProvider.CurrentState
                        with
                        {
                            AreLiveUpdatesPossible = false,
                            AreLiveUpdatesEnforced = true,
                        };
                    break;
                case LiveUpdatesRestriction.All:
                    _currentRenderingStateProvider.CurrentState = _currentRenderingStateProvider.CurrentState
                        with
                        {
                            AreLiveUpdatesPossible = true,
                            AreLiveUpdatesEnforced = false,
                        };
                    break;
            }
        }, DispatchSource.Ui);
    }

    /// <summary>
    /// Replaces a material's data in the rendered world and pushes a new world snapshot to the
    /// viewport.
    /// </summary>
    public async Task OverwriteMaterialAsync(ICadMaterial material, Material data)
    {
        // This check runs before the first await. A wrong material type therefore faults the
        // returned task without any dispatching.
        if (material is not SketchupMaterial sketchupMaterial)
        {
            throw new ArgumentException("Only SketchupMaterials can be overwritten", nameof(material));
        }

        await _dispatcher.InvokeAndFlushAsync(_liveViewport.EventQueue, () =>
        {
            sketchupMaterial.VerifyAccess();
            // Throws DocumentNotRenderedException when the material belongs to a model other than
            // the observed one.
            VerifyIfDocumentIsRendered((SketchupDocument)sketchupMaterial.Document);
            // The export id of the SketchUp material is the key in the materials collection.
            // AddOrUpdate adds it when it is not yet present.
            var id = _exportIdGenerator.Export(sketchupMaterial.Material);
            _materials.AddOrUpdate(id, data);

            // The full root geometry and a new materials snapshot are sent, not just the changed
            // material.
            _liveViewport.SetWorld(
                new ExportedWorld
                {
                    Geometry = _world.RootInstance,
                    Materials = _materials.CreateSnapshot()
                });
        }, DispatchSource.Ui);
    }

    /// <summary>
    /// Compares the document's model with the observed model, not the documents themselves.
    /// </summary>
    private void VerifyIfDocumentIsRendered(SketchupDocument sketchupDocument)
    {
        if (sketchupDocument.Model != _model)
        {
            throw new DocumentNotRenderedException(sketchupDocument);
        }
    }

    public async Task<AssetOperationResult[]> ExecuteAssetOperationsAsync(IProgress<int> progress,
        params ICadAssetOperation[] operations)
    {
        return await _dispatcher.InvokeAndFlushAsync(_liveViewport.EventQueue, () =>
        {
            // The null-forgiving operator assumes a document is being rendered. When none is, the
            // cast yields null and the next line fails.
            var document = (SketchupDocument)_currentRenderingStateProvider.CurrentState.RenderedDocument!;
            document.VerifyAccess();
            return _assetModificator.ExecuteAssetOperations(document.Model, progress, operations);
        }, DispatchSource.Ui);
    }

    public Task<IBimElement[]> GetAllBimElementsAsync()
    {
        // This operation is not currently supported.
        throw new NotSupportedException();
    }

    #region IModelObserver

    public void OnActivePathChanged(IModel model)
    {
        var value = model.ActivePath;
    }

    public void OnPreSaveModel(IModel model)
    {
        return;
    }

    public void OnPostSaveModel(IModel model)
    {
        return;
    }

    #endregion IModelObserver

    #region ITransactionObserver (IModelObserver)

    /// <summary>
    /// An aborted transaction discards everything gathered since its start.
    /// </summary>
    public void OnTransactionAbort(IModel model)
    {
        _transactionChanges = null;
    }

    /// <summary>
    /// Applies the gathered changes first. Only then is the model observer moved, when needed.
    /// </summary>
    public void OnTransactionCommit(IModel model)
    {
        TriggerDiffUpdate();

        // The observers are invoked in an LIFO order and the model observer
        // will receive notifications about the modifications later than the entities observers.
        // We have to move it to the end of the collection, otherwise we miss the modifications.
        if (_entitiesObserversAddedAfterModelObserver)
        {
            _entitiesObserversAddedAfterModelObserver = false;
            MoveModelObserverToTheEnd(model);
        }
    }

    /// <summary>
    /// An empty transaction has nothing to apply, so pending changes are simply dropped.
    /// </summary>
    public void OnTransactionEmpty(IModel model)
    {
        _transactionChanges = null;
    }

    public void OnTransactionRedo(IModel model)
    {
        // Marks the change set as coming from undo or redo. GetTransactionChanges creates one if
        // no transaction start was seen.
        GetTransactionChanges().IsUndoRedo = true;

        TriggerDiffUpdate();
    }

    /// <summary>
    /// Each transaction starts with a fresh change set. Data left over from an earlier one is
    /// logged and discarded.
    /// </summary>
    public void OnTransactionStart(IModel model)
    {
        if (_transactionChanges is not null && _transactionChanges.HasData)
        {
            _logger.LogInformation("Discarding non empty sketchup transaction changes.");
        }

        _transactionChanges = new SketchupTransactionChanges();
    }

    public void OnTransactionUndo(IModel model)
    {
        GetTransactionChanges().IsUndoRedo = true;

        TriggerDiffUpdate();
    }

    #endregion

    #region IViewObserver

    /// <summary>
    /// Sent when the view changes, and also called directly from OnActiveToolChanged. It updates
    /// resolution, camera if camera sync is on, and section plane if live updates are on.
    /// </summary>
    public void OnViewChanged(IView view)
    {
        if (_observersAreDisabled)
        {
            return;
        }

        UpdateResolution(view);

        var state = _currentRenderingStateProvider.CurrentState;
        if (state.IsCameraSyncEnabled)
        {
            var camera = _viewParser.ParseCamera(view.Camera, view);
            _liveViewport.SetCamera(camera);
        }

        if (state.AreLiveUpdatesEnabled)
        {
            UpdateSectionPlane();
        }
    }

    #endregion IViewObserver

    #region IShadowInfoObserver

    /// <summary>
    /// Only changes that move the sun or switch shadows, plus unknown changes, re-parse the sun
    /// position and send it. The other types are ignored.
    /// </summary>
    public void OnShadowInfoChanged(IShadowInfo shadowInfo, ShadowInfoChangeType type)
    {
        if (_observersAreDisabled)
        {
            return;
        }

        switch (type)
        {
            case ShadowInfoChangeType.Unknown:
            case ShadowInfoChangeType.DisplayShadows:
            case ShadowInfoChangeType.Time:
            case ShadowInfoChangeType.Date:
                var sunPosition = _shadowInfoParser.ParseSunPosition(shadowInfo);
                _liveViewport.SetSunPosition(sunPosition);
                break;
            case ShadowInfoChangeType.DisplayOnFaces:
            case ShadowInfoChangeType.Light:
            case ShadowInfoChangeType.Dark:
                // Changing these settings does not affect the exported world.
                break;
        }
    }

    #endregion IShadowInfoObserver

    /// <summary>
    /// When a render instance observer attaches, the skattered proxies of the whole model are
    /// parsed again. They replace the contents of the special skatter container under the world
    /// root.
    /// </summary>
    private void OnRenderInstanceObserverAttached(object? sender, EventArgs eventArgs)
    {
        if (!HasOpenRenderedDocument)
        {
            return;
        }

        // Initial update
        var container = _world.RootInstance.Definition.SubInstances.Single(x => x.Id == ExportId.SpecialSkatterContainer).Definition;
        var proxyInstances = _geometryParser.ParseSkatteredProxies(_model, _world.CreateOverlayComponentDefinitions(),
            _cancellationToken);
        var updatedContainer = container with
        {
            SubInstances = proxyInstances
        };
        // Replace swaps the old container definition for the copy with new sub-instances, and the
        // whole world is then sent again.
        _world.Replace(container, updatedContainer);

        _liveViewport.SetWorld(new ExportedWorld
        {
            Geometry = _world.RootInstance,
            Materials = _materials.CreateSnapshot()
        });
    }

    /// <summary>
    /// Re-parses the skattered proxies of one component definition and merges them into the skatter
    /// container. Updates for other models, or with no open rendered document, are ignored.
    /// </summary>
    private void OnRenderInstancesUpdated(object? sender, RenderInstancesUpdatedEventArgs e)
    {
        if (!HasOpenRenderedDocument)
        {
            return;
        }

        if (!Equals(e.ComponentDefinition.Model, _model))
        {
            return;
        }

        var definition = e.ComponentDefinition;
        var definitionId = definition.Id;
        var container = _world.RootInstance.Definition.SubInstances.Single(x => x.Id == ExportId.SpecialSkatterContainer).Definition;
        var instances = _geometryParser.ParseSkatteredProxies(_model, _world.CreateOverlayComponentDefinitions(),
            definition,
            _cancellationToken);
        // Instances of the updated definition are removed and the fresh ones appended. For
        // example, a container holding instances of definitions A and B, after an update to B,
        // keeps A's instances and holds only the newly parsed B instances.
        var updatedInstances = container.SubInstances
            .Where(x => x.Definition.Id != new ExportId(definitionId))
            .Concat(instances)
            .ToArray();
        var updatedContainer = container with
        {
            SubInstances = updatedInstances
        };

        _world.Replace(container, updatedContainer);

        _liveViewport.SetWorld(new ExportedWorld
        {
            Geometry = _world.RootInstance,
            Materials = _materials.CreateSnapshot()
        });
    }


    #region IToolsObserver

    /// <summary>
    /// Also calls OnViewChanged for the new view so the viewport picks up its camera immediately.
    /// It relies on _model being set by RegisterObservers.
    /// </summary>
    public void OnActiveToolChanged(int activeToolId, string activeToolName)
    {
        // During drags in model with automatic orbit enabled (e.g. in exploring-interior.skp)
        // the camera changes are not propagated via IView.OnViewChanged notification.
        // That is why the view object has to be checked explicitly.
        var currentView = _model.ActiveView;
        // The view observer moves from the previous view to the current one, so
        // UnregisterModelObservers later detaches from the right object.
        if (!currentView.Equals(_latestView))
        {
            _latestView.RemoveObserver(this);
            _latestView = currentView;
            currentView.AddObserver(this);
            OnViewChanged(currentView);
        }
    }

    #endregion IToolsObserver

    #region IDefinitionsObserver

    public void OnComponentAdded(IComponentDefinition definition)
    {
        // The new definition's entities are observed from now on, so changes inside it are
        // recorded like those in the model's own entities.
        definition.Entities.AddObserver(this);
        // SketchUp observers are stored in a set and notified in a reverse order by SkObservers::GetRange().
        // When a new collection of entities is added after the model observer has already been attached,
        // the entities observer will be invoked prior to model observer notifications.
        // This modifies the order in which external callbacks are executed and can lead to AccessViolation crashes.
        // That is why the model observer has to be re-attached,
        // so it will occupy the first slot in the observers set and will be processed last.
        _entitiesObserversAddedAfterModelObserver = true;

        var change = GetTransactionChanges();
        // The new definition is recorded as an added entity hosted by the model itself.
        change.Geometry.AddedEntities.Add(new HostedEntity(definition, _model));
    }

    /// <summary>
    /// Only a flag is set. The transaction executor decides what to rebuild.
    /// </summary>
    public void OnComponentRemoved()
    {
        GetTransactionChanges().HasRemovedDefinition = true;
    }

    #endregion IDefinitionsObserver

    #region IEntitiesObserver

    /// <summary>
    /// Records the added entity together with the owner of the entities collection that reported
    /// it.
    /// </summary>
    public void OnElementAdded(IEntities entities, IEntity entity)
    {
        var change = GetTransactionChanges();
        change.Geometry.AddedEntities.Add(new HostedEntity(entity, entities.Parent));
    }

    /// <summary>
    /// Records the entity itself unless it is an attribute dictionary. It then records the owner
    /// that GetRealEntity finds: a material goes into the material changes, and any other owner is
    /// recorded as a modified entity of the same collection owner.
    /// </summary>
    public void OnElementModified(IEntities entities, IEntity entity)
    {
        var change = GetTransactionChanges();
        var modifiedEntities = change.Geometry.ModifiedEntities;

        if (entity is not IAttributeDictionary)
        {
            modifiedEntities.Add(new HostedEntity(entity, entities.Parent));
        }

        var realEntity = GetRealEntity(entity);
        if (realEntity is not null)
        {
            if (realEntity is IMaterial materialEntity)
            {
                var modifiedMaterials = change.Materials.ModifiedMaterials;
                modifiedMaterials.Add(materialEntity);
            }
            else
            {
                modifiedEntities.Add(new HostedEntity(realEntity, entities.Parent));
            }
        }
    }

    /// <summary>
    /// Only the id is available for a removed entity, so it is stored with the collection owner.
    /// </summary>
    public void OnElementRemoved(IEntities entities, EntityId entityId)
    {
        var change = GetTransactionChanges();
        change.Geometry.RemovedEntityIds.Add(new HostedEntityId(entityId, entities.Parent));
    }

    public void OnEraseEntities(IEntities entities)
    {
        // OnElementModified() is sufficient.
    }

    #endregion IEntitiesObserver

    #region IMaterialsObserver

    /// <summary>
    /// The id is stored now because the material is no longer valid when OnMaterialRemove runs.
    /// </summary>
    public void OnMaterialAdd(IMaterial material)
    {
        _materialIds[material] = material.Id;

        var change = GetTransactionChanges();
        var modifiedMaterials = change.Materials.ModifiedMaterials;
        modifiedMaterials.Add(material);
    }

    public void OnMaterialChange(IMaterial material)
    {
        GetTransactionChanges().Materials.ModifiedMaterials.Add(material);
    }

    /// <summary>
    /// Materials unknown to the id map are ignored. For a known one, the map entry is dropped and
    /// it is taken out of the modified materials. Its stored id is then recorded as removed.
    /// </summary>
    public void OnMaterialRemove(IMaterial material)
    {
        // At this time, the material is no longer valid
        if (_materialIds.TryGetValue(material, out var materialId))
        {
            _materialIds.Remove(material);

            var change = GetTransactionChanges().Materials;
            var modifiedMaterials = change.ModifiedMaterials;
            modifiedMaterials.Remove(material);
            var removedMaterialIds = change.RemovedMaterialIds;
            removedMaterialIds.Add(materialId);
        }
    }

    public void OnMaterialUndoRedo(IMaterial material)
    {
        GetTransactionChanges().Materials.ModifiedMaterials.Add(material);
    }

    public void OnMaterialSetCurrent(IMaterial material)
    {
        // ignore
    }

    #endregion IMaterialsObserver

    #region ILayersObserver

    public void OnCurrentLayerChanged(ILayers layers, ILayer layer)
    {
        // Can be ignored for the exported geometry.
    }

    /// <summary>
    /// Any layer or layer folder change only sets one flag. The transaction executor works out what
    /// the flag affects.
    /// </summary>
    public void OnLayerAdded(ILayers layers, ILayer layer)
    {
        GetTransactionChanges().Layers.HasChanges = true;
    }

    public void OnLayerChanged(ILayers layers, ILayer layer)
    {
        GetTransactionChanges().Layers.HasChanges = true;
    }

    public void OnLayerRemoved(ILayers layers)
    {
        GetTransactionChanges().Layers.HasChanges = true;
    }

    public void OnRemoveAllLayers(ILayers layers)
    {
        return;
    }

    public void OnLayerFolderChanged(ILayers layers, ILayerFolder layerFolder)
    {
        GetTransactionChanges().Layers.HasChanges = true;
    }

    public void OnLayerFolderRemoved(ILayers layers)
    {
        GetTransactionChanges().Layers.HasChanges = true;
    }

    public void OnParentFolderChanged(ILayers layers, ILayer layer)
    {
        GetTransactionChanges().Layers.HasChanges = true;
    }

    #endregion ILayersObserver

    #region IRenderingOptionsObserver

    /// <summary>
    /// A rendering options change can turn section cut display on or off, so the visible section
    /// plane is checked again.
    /// </summary>
    public void OnRenderingOptionsChanged(IRenderingOptions renderingOptions)
    {
        if (_currentRenderingStateProvider.CurrentState.AreLiveUpdatesEnabled)
        {
            UpdateSectionPlane();
        }
    }

    #endregion

    #region IFrameChangeObserver

    /// <summary>
    /// Handles scene transitions in up to two steps. At the start, the target page's hidden state
    /// and camera are applied. When the transition is finished, its sun and section plane are
    /// applied.
    /// </summary>
    public void OnFrameChange(IPage toScene, double percentDone)
    {
        // Scene changes can arrive before the first SwitchToModel sets _model.
        if (_model is null)
        {
            return;
        }

        // With transitions shown and a non-zero transition time, the start is the call at 0
        // percent. Otherwise the start is the final call. For example, with a 2 second transition,
        // the call at 0 applies visibility and camera and the call at 1 applies the sun. With
        // transitions off, one call at 1 does both.
        var isFrameStarting = (_model.Options.PageOptions.ShowTransition && toScene.TransitionTime != 0) ?
           percentDone == 0 : percentDone >= 1;
        var isFrameFinished = percentDone >= 1;

        if (_observersAreDisabled)
        {
            return;
        }

        // Pages of documents other than the rendered one are ignored.
        var sketchupView = _views.Get(toScene);
        if (!IsRenderedDocument(sketchupView.Document))
        {
            return;
        }

        if (isFrameStarting || isFrameFinished)
        {
            var viewportContext = ViewportContext.CreateFromView(sketchupView);
            ExportedWorld? modelWorld = null;
            Camera? camera = null;
            SunPosition? sunPosition = null;

            if (isFrameStarting)
            {
                // Changes to the active layer only triggers transitions, not transaction notifications.
                // That is why hidden entities have to update the model world here.
                modelWorld = ApplyHiddenEntitiesAndLayers(toScene);

                if (toScene.UseCamera)
                {
                    camera = _viewParser.ParseCamera(toScene.Camera, _model.ActiveView);
                }
            }

            if (isFrameFinished)
            {
                if (toScene.UseShadowInfo)
                {
                    sunPosition = _shadowInfoParser.ParseSunPosition(toScene.ShadowInfo);
                }

                // Tag tree changes do not produce regular notifications so we have to use a
                // little bit of a hack to listen for changes.
                UpdateSectionPlane();
            }

            // The section plane is not part of this content. It is sent separately by
            // UpdateSectionPlane when the frame is finished.
            var viewContent = new ViewContent
            {
                World = modelWorld,
                Camera = camera,
                SunPosition = sunPosition
            };
            _liveViewport.InitializeContext(viewportContext, viewContent, false);
        }
    }

    #endregion IFrameChangeObserver

    #region Private Methods

    /// <summary>
    /// Reacts to state changes only while a rendered document is open, a model is observed and the
    /// new state is running.
    /// </summary>
    private void OnCurrentRenderingStateChanged(object? sender, RenderingStateChangedEventArgs e)
    {
        if (!HasOpenRenderedDocument)
        {
            return;
        }

        if (_model is null)
        {
            return;
        }

        var state = e.NewState;
        if (!state.IsRunning)
        {
            return;
        }

        // Toggling camera sync is passed to the viewport. Turning it on also sends the model's
        // current camera, so the viewport does not wait for the next view change.
        if (e.OldState.IsCameraSyncEnabled != state.IsCameraSyncEnabled)
        {
            _liveViewport.SetCameraSyncState(state.IsCameraSyncEnabled);
            if (state.IsCameraSyncEnabled)
            {
                var camera = _viewParser.ParseCamera(_model.ActiveView.Camera, _model.ActiveView);
                _liveViewport.SetCamera(camera);
            }
        }

        // Only a switch from off to on refreshes the section plane. Changes made while live
        // updates were off are covered this way.
        if (!e.OldState.AreLiveUpdatesEnabled && state.AreLiveUpdatesEnabled)
        {
            UpdateSectionPlane();
        }
    }

    /// <summary>
    /// Makes the document the rendered one. It rebuilds the material id map, drops pending changes
    /// and registers observers on its model, which sets _model. It then exports the model in full.
    /// </summary>
    private void SwitchToModel(SketchupDocument document)
    {
        // While the model is going to be replaced, no pending changes should exist.
        _materialIds.Clear();
        foreach (var material in document.Model.Materials.GetAllMaterials())
        {
            _materialIds[material] = material.Id;
        }

        _transactionChanges = null;

        // Setting RenderedDocument first means IsRenderedDocument and HasOpenRenderedDocument
        // already report the new document for anything that runs during the export.
        _currentRenderingStateProvider.CurrentState = _currentRenderingStateProvider.CurrentState
            with
            {
                RenderedDocument = document,
            };

        RegisterObservers(document.Model);

        ExecuteFullExport(document);
        _liveViewport.SetCameraSyncState(_currentRenderingStateProvider.CurrentState.IsCameraSyncEnabled);
    }

    /// <summary>
    /// Parses geometry, materials, camera, sun and section plane of the model. It stores the
    /// geometry and materials in the shared world collections and initializes the viewport with all
    /// of them.
    /// </summary>
    private void ExecuteFullExport(SketchupDocument document)
    {
        var model = document.Model;

        var exportProgress = _liveViewport.StartExport();
        try
        {
            // Geometry progress covers 0 to 50 and materials 50 to 100, using integer division.
            // For example, 30 of 60 geometry steps report 25, and 3 of 4 material steps report 3 *
            // 50 / 4 = 37 plus 50, so 87.
            var geometry = _geometryParser.ParseCompleteGeometry(model,
                tuple => exportProgress.ReportProgress(new ProgressInfo(tuple.Item1 * 50 / tuple.Item2,
                    Commands.Start_Progress_Geometry_Name)), true, _cancellationToken);

            var materials = _materialParser.ParseAllMaterialsAndTextures(model,
                tuple => exportProgress.ReportProgress(new ProgressInfo(tuple.Item1 * 50 / tuple.Item2 + 50,
                    Commands.Start_Progress_Materials_Name)), _cancellationToken);
            // Materials collected from external documents during geometry parsing are merged in.
            // They overwrite a parsed material with the same id.
            foreach (var (id, material) in _geometryParser.ExternalDocumentMaterials)
            {
                materials[id] = material;
            }

            var sectionPlane = GetVisibleSectionPlane(model);
            var world = new ExportedWorld { Geometry = geometry, Materials = new WorldGraphMaterials(materials) };

            var camera = _viewParser.ParseCamera(model.ActiveView.Camera, model.ActiveView);
            var sunPosition = _shadowInfoParser.ParseSunPosition(model.ShadowInfo);
            _world.Set(geometry);
            _materials.Set(materials);
            _latestSectionPlane = sectionPlane;

            // The viewport context comes from the selected page when there is one, else from the
            // document.
            var viewportContext = model.Pages.SelectedPage is { } page ? ViewportContext.CreateFromView(_views.Get(page)) : ViewportContext.CreateFromDocument(document);
            var viewContent = new ViewContent
            {
                World = world,
                Camera = camera,
                SunPosition = sunPosition,
                SectionPlane = sectionPlane
            };
            _liveViewport.InitializeContext(viewportContext, viewContent, true);
        }
        finally
        {
            // FinishExport runs in finally, so the viewport's export state also ends when parsing
            // throws or is cancelled.
            _liveViewport.FinishExport();
        }
    }

    /// <summary>
    /// Selects the page as the application would, but with a transition time of zero so there is no
    /// animation. The previous time is restored in finally, even if the selection throws.
    /// </summary>
    private void SelectPageWithoutAnimation(IPage page)
    {
        var transitionTime = page.TransitionTime;
        try
        {
            page.TransitionTime = 0; // Disables smooth animation

            // SketchUp UI performs page.Use() here.
            // But setting page.Model.Pages.SelectedPage is equal to it.
            var model = page.Model;
            model.Pages.SelectedPage = page;
        }
        finally
        {
            page.TransitionTime = transitionTime;
        }
    }

    /// <summary>
    /// Applies the page's stored hidden state to the shared world tree and returns a new world
    /// built from it. It returns null when the page uses none of the stored hidden entities,
    /// objects, layers or layer folders.
    /// </summary>
    private ExportedWorld? ApplyHiddenEntitiesAndLayers(IPage page)
    {
        var hiddenLayers = page.UseHiddenLayers ? page.HiddenLayers : null;
        // Hidden geometry and hidden objects both come from HiddenEntities. They differ only in
        // which page flag enables them.
        var hiddenGeometry = page.UseHiddenGeometry ? page.HiddenEntities : null;
        var hiddenObjects = page.UseHiddenObjects ? page.HiddenEntities : null;
        var hiddenLayerFolders = page.UseHiddenLayers ? page.HiddenLayerFolders : null;

        if (hiddenGeometry is not null || hiddenObjects is not null || hiddenLayers is not null || hiddenLayerFolders is not null)
        {
            VisibilityUpdater.SetHiddenEntitiesAndLayers(_world, hiddenGeometry, hiddenObjects, hiddenLayers, hiddenLayerFolders);
            return new ExportedWorld { Geometry = _world.RootInstance, Materials = _materials.CreateSnapshot() };
        }

        return null;
    }

    /// <summary>
    /// Creates the change set lazily, so notifications that arrive without a preceding transaction
    /// start are still gathered.
    /// </summary>
    private SketchupTransactionChanges GetTransactionChanges()
    {
        _transactionChanges ??= new SketchupTransactionChanges();
        return _transactionChanges;
    }

    /// <summary>
    /// Returns a material unchanged. A drawing element gives null because OnElementModified has
    /// already recorded it. For any other entity, such as an attribute dictionary, the parent chain
    /// is climbed until a drawing element or material is found. The result is null when the chain
    /// ends first.
    /// </summary>
    private IEntity? GetRealEntity(IEntity entity)
    {
        if (entity is IMaterial)
        {
            return entity;
        }

        if (entity is IDrawingElement)
        {
            return null;
        }

        while (entity is not IDrawingElement and not IMaterial and not null)
        {
            entity = entity.Parent;
        }

        return entity;
    }

    /// <summary>
    /// The section plane is checked even when no change set exists, since section plane changes do
    /// not come through the entity notifications.
    /// </summary>
    private void TriggerDiffUpdate()
    {
        if (_currentRenderingStateProvider.CurrentState.AreLiveUpdatesEnabled)
        {
            UpdateSectionPlane();
        }

        if (_transactionChanges is null)
        {
            _logger.LogDebug("Transaction not started!");
            return;
        }

        // Only a change set with data is applied. The model is stamped on it, then geometry and
        // material changes are applied to the shared collections, and one combined world snapshot
        // is sent.
        if (_transactionChanges.HasData)
        {
            _transactionChanges.Model = _model;

            _transactionExecutor.Execute(_world, _transactionChanges);
            _transactionExecutor.Execute(_materials, _transactionChanges.Materials);

            var exportedWorld = new ExportedWorld
            {
                Geometry = _world.RootInstance,
                Materials = _materials.CreateSnapshot()
            };
            _liveViewport.SetWorld(exportedWorld);
        }

        // Cleared in every case, so the next transaction starts from an empty set.
        _transactionChanges = null;
    }

    /// <summary>
    /// Gives no plane when section cuts are hidden, regardless of any active section plane.
    /// Otherwise it gives the parser's active plane.
    /// </summary>
    private SectionPlane GetVisibleSectionPlane(IModel model)
    {
        if (!model.RenderingOptions.DisplaySectionCuts)
        {
            return new NoSectionPlane();
        }

        return _sectionPlaneParser.ParseActiveSectionPlane(model);
    }

    /// <summary>
    /// Sends the visible section plane only when it differs from the last one sent, using the
    /// static Equals overload below.
    /// </summary>
    private void UpdateSectionPlane()
    {
        var currentSectionPlane = GetVisibleSectionPlane(_model);
        if (!Equals(currentSectionPlane, _latestSectionPlane))
        {
            _latestSectionPlane = currentSectionPlane;
            _liveViewport.SetSectionPlane(currentSectionPlane);
        }
    }

    /// <summary>
    /// Started without being awaited by Initialize. Every second it reads the active view's size on
    /// the UI source until the token is cancelled. Cancellation ends the loop, while any other
    /// exception is logged and polling continues.
    /// </summary>
    private async Task PollResolutionAsync()
    {
        while (!_cancellationToken.IsCancellationRequested)
        {
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(1), _cancellationToken);
                await _dispatcher.InvokeAsync(() =>
                {
                    _cancellationToken.ThrowIfCancellationRequested();
                    UpdateResolution(_model.ActiveView);
                }, DispatchSource.Ui);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception exception)
            {
                _logger.LogException(exception);
            }
        }
    }

    /// <summary>
    /// Sends the viewport size only when it differs from the last one sent.
    /// </summary>
    private void UpdateResolution(IView view)
    {
        var resolution = new ivec2(view.ViewportWidth, view.ViewportHeight);
        if (resolution != _latestViewportResolution)
        {
            _latestViewportResolution = resolution;
            _liveViewport.SetViewportResolution(resolution.x, resolution.y);
        }
    }

    /// <summary>
    /// Two no-plane values are equal. Two explicit planes are equal when their inner section planes
    /// are equal. Any other subtype never counts as equal, so UpdateSectionPlane always resends it.
    /// </summary>
    private static bool Equals(SectionPlane a, SectionPlane b)
    {
        switch (a)
        {
            case NoSectionPlane:
                return b is NoSectionPlane;

            case ExplicitSectionPlane aExplicit:
                {
                    if (b is not ExplicitSectionPlane bExplicit)
                    {
                        return false;
                    }

                    return Equals(aExplicit.SectionPlane, bExplicit.SectionPlane);
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// True only when the given document is the one recorded as rendered in the current state.
    /// </summary>
    private bool IsRenderedDocument(ICadDocument document)
    {
        return _currentRenderingStateProvider.CurrentState.RenderedDocument == document;
    }

    /// <summary>
    /// False when no document is rendered or the rendered one has been closed. Asynchronous
    /// handlers use it to skip work after closing.
    /// </summary>
    private bool HasOpenRenderedDocument
    {
        get
        {
            var document = _currentRenderingStateProvider.CurrentState.RenderedDocument;
            return document is not null && !document.IsClosed;
        }
    }

    /// <summary>
    /// Adds or replaces all observers (attaches them to respective observable).
    /// </summary>
    /// <param name="model">The model to observe.</param>
    private void RegisterObservers(IModel model)
    {
        // Set before any observer is attached, because handlers and later calls read the model
        // from this field.
        _model = model;

        model.AddObserver((IToolsObserver)this);
        model.AddObserver((IDefinitionsObserver)this);
        model.Entities.AddObserver((IEntitiesObserver)this);
        model.Materials.AddObserver((IMaterialsObserver)this);
        model.Layers.AddObserver((ILayersObserver)this);
        model.RenderingOptions.AddObserver((IRenderingOptionsObserver)this);

        _latestView = model.ActiveView;
        _latestView.AddObserver(this);
        model.ShadowInfo.AddObserver(this);

        // Each existing definition's entities are observed here. Definitions added later are
        // covered by OnComponentAdded.
        foreach (var definition in model.Definitions())
        {
            definition.Entities.AddObserver(this);
        }

        // The model observer is added after all the others, and the flag is reset because no
        // entities observer follows it yet.
        model.AddObserver((IModelObserver)this);
        _entitiesObserversAddedAfterModelObserver = false;
    }

    /// <summary>
    /// Removes and re-adds the model observer so it follows the entities observers attached since.
    /// An invalid model is left untouched.
    /// </summary>
    private void MoveModelObserverToTheEnd(IModel model)
    {
        if (!model.IsValid)
        {
            return;
        }

        model.RemoveObserver((IModelObserver)this);
        model.AddObserver((IModelObserver)this);
    }

    /// <summary>
    /// Removes all observers (detaches them from respective observable).
    /// </summary>
    private void UnregisterObservers()
    {
        // Removes the event subscriptions and the application frame observer from the constructor,
        // then detaches from the model.
        _renderInstancesObserver.ObserverAttached -= OnRenderInstanceObserverAttached;
        _renderInstancesObserver.RenderInstancesUpdated -= OnRenderInstancesUpdated;
        _currentRenderingStateProvider.CurrentStateChanged -= OnCurrentRenderingStateChanged;
        _sketchup.RemoveObserver(_frameChangeObserverId);
        UnregisterModelObservers();
    }

    /// <summary>
    /// Mirrors RegisterObservers, including each definition's entities observer. The view observer
    /// is removed from _latestView, which OnActiveToolChanged keeps pointing at the view actually
    /// observed.
    /// </summary>
    private void UnregisterModelObservers()
    {
        // No model is observed before the first SwitchToModel.
        if (_model is null || !_model.IsValid)
        {
            return;
        }

        _model.RemoveObserver((IToolsObserver)this);
        _model.RemoveObserver((IDefinitionsObserver)this);
        _model.Entities.RemoveObserver((IEntitiesObserver)this);
        _model.Materials.RemoveObserver((IMaterialsObserver)this);
        _model.Layers.RemoveObserver((ILayersObserver)this);
        _model.RenderingOptions.RemoveObserver((IRenderingOptionsObserver)this);
        _latestView.RemoveObserver((IViewObserver)this);

        _model.ShadowInfo.RemoveObserver((IShadowInfoObserver)this);

        foreach (var definition in _model.Definitions())
        {
            definition.Entities.RemoveObserver((IEntitiesObserver)this);
        }

        _model.RemoveObserver((IModelObserver)this);
        _entitiesObserversAddedAfterModelObserver = false;
    }

    /// <summary>
    /// Disables observers until the disposable is disposed.
    /// Useful for example when page transition is triggered internally from plugin.
    /// </summary>
    public IDisposable DisableObservers()
    {
        // Disposing the returned scope clears the flag again. The flag is a single boolean, so the
        // first scope disposed re-enables the observers.
        return new ObserversDisabledScope(this);
    }

    private class ObserversDisabledScope : Disposable
    {
        private readonly SketchupRenderingSession _session;

        public ObserversDisabledScope(SketchupRenderingSession session)
        {
            _session = session;
            _session._observersAreDisabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            _session._observersAreDisabled = false;
        }
    }

    #endregion Private Methods

    /// <summary>
    /// Starts the session on the document: the rendering state is running with this session, its
    /// live viewport and the document, and the document's model is exported in full. Where SketchUp
    /// sends no viewport resolution events, the resolution is polled.
    /// </summary>
    public void Initialize(SketchupDocument document)
    {
        // The state is set to running with this session and document before SwitchToModel. State
        // change handlers triggered during the export therefore see a running session.
        _currentRenderingStateProvider.CurrentState = _currentRenderingStateProvider.CurrentState with
        {
            IsRunning = true,
            LiveViewport = _liveViewport.Viewport,
            Session = this,
            RenderedDocument = document
        };

        SwitchToModel(document);

        if (!_areViewportResolutionEventsWorking)
        {
            _ = PollResolutionAsync();
        }
    }

    /// <summary>
    /// Closes the session. It runs from the live sync token's cancellation callback, on any thread,
    /// so Close is passed to the host thread.
    /// </summary>
    public void Dispose()
    {
        // The returned task is not awaited. A fault in Close is only logged by the continuation.
        _dispatcher.InvokeAsync(Close, DispatchSource.Ui)
            .ContinueWith(task => _logger.LogException(task.Exception!), TaskContinuationOptions.OnlyOnFaulted);
    }
}
