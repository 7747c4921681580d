using Eltador.Async;
using Eltador.Cad;
using Eltador.Cad.CustomObjects;
using Eltador.Cad.Documents;
using Eltador.Cad.ExportedWorld;
using Eltador.Cad.RenderingSync;
using Eltador.Client;
using Eltador.Localization;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.Plugin.Tools;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;
using Eltador.WorldExport;
using GlmSharp;
using Eltador.Sketchup.SketchupExtensions;
using Microsoft.Extensions.Logging;

namespace Eltador.Sketchup.Plugin;

/// <inheritdoc cref="ICadCustomObjects" />
public class SketchupCustomObjects : ICadCustomObjects, IModelObserver, ISelectionObserver, ISketchupCustomObjectToolConnector
{
	private readonly ISketchupDocuments _documents;
	private readonly CurrentRenderingStateProvider _currentRenderingStateProvider;

	private readonly ICadDispatcher _dispatcher;
	private readonly CustomObjectSerializer _customObjectSerializer;
	private readonly ILogger _logger;
	private readonly Func<PlaceCustomObjectTool> _placeCustomToolFactory;
	private readonly ISketchup _sketchup;
	private readonly Func<EditCustomObjectTool> _editCustomToolFactory;
	private readonly IModifiableWorldTree _world;
	private readonly IModifiableMaterialsCollection _materials;
	private readonly SerializedExternalDocumentAttributesSerializer _externalDocumentAttributesSerializer;
	private readonly AssetAttributeSerializer _assetAttributeSerializer;
	private readonly ISynchronizedEventQueue _eventQueue;

	/// <summary>
	/// Instance that is currently being edited by the custom object dialog.
	/// May be <see langword="null"/>.
	/// Needed for retrieving currently chosen data.
	/// </summary>
	private IComponentInstance? _editedInstance;

	/// <summary>
	/// Set only while an edit tool is active; UpdateAfterToolDeactivation clears it when the same
	/// tool deactivates, and EnterEditToolAsync refuses to start a second one.
	/// </summary>
	private EditCustomObjectTool? _currentEditTool;

	private const int EltadorObjectsToolId = 21022; //Might possibly be changed by sketchup

	/// <summary>
	/// Constructs a new instance.
	/// </summary>
	public SketchupCustomObjects(
		ISketchupDocuments documents,
		CurrentRenderingStateProvider currentRenderingStateProvider,
		ICadDispatcher dispatcher,
		CustomObjectSerializer customObjectSerializer,
		ILogger logger,
		Func<PlaceCustomObjectTool> placeCustomToolFactory,
		ISketchup sketchup,
		Func<EditCustomObjectTool> editCustomToolFactory,
		IModifiableWorldTree world,
		IModifiableMaterialsCollection materials,
		SerializedExternalDocumentAttributesSerializer externalDocumentAttributesSerializer,
		AssetAttributeSerializer assetAttributeSerializer,
		ISynchronizedEventQueue eventQueue)
	{
		_documents = documents;
		_currentRenderingStateProvider = currentRenderingStateProvider;
		_dispatcher = dispatcher;
		_customObjectSerializer = customObjectSerializer;
		_logger = logger;
		_placeCustomToolFactory = placeCustomToolFactory;
		_sketchup = sketchup;
		_editCustomToolFactory = editCustomToolFactory;
		_world = world;
		_materials = materials;
		_externalDocumentAttributesSerializer = externalDocumentAttributesSerializer;
		_assetAttributeSerializer = assetAttributeSerializer;
		_eventQueue = eventQueue;

		// Observers are attached per model as each document opens, so selection and transaction
		// callbacks only arrive for documents opened after this instance was constructed.
		_documents.DocumentOpening += OnDocumentOpening;
	}

	/// <inheritdoc />
	public event EventHandler<AsyncEventArgs>? OpenCustomObjectsDialogRequested;

	/// <inheritdoc />
	public event EventHandler<SelectedObjectChangedEventArgs>? SelectedObjectChanged;

	/// <inheritdoc />
	public event EventHandler<SaveNativeObjectAsExternalDocumentRequestEventArgs>? SaveNativeObjectAsExternalDocumentRequested;

	/// <inheritdoc />
	public async Task RequestOpenCustomObjectsDialogAsync()
	{
		await OpenCustomObjectsDialogRequested.InvokeAsync(this, new AsyncEventArgs());
	}

	/// <inheritdoc />
	public bool CanSaveAsExternalDocument(IComponentDefinition definition)
	{
		// Only definitions that are neither already linked to an external file nor tagged as an
		// asset may be saved out; either attribute blocks it.
		return _externalDocumentAttributesSerializer.ReadFrom(definition) == null && !_assetAttributeSerializer.ReadFrom(definition).HasValue;
	}

	/// <inheritdoc />
	public async Task RequestSaveNativeObjectAsExternalDocumentAsync(IComponentDefinition definition)
	{
		var eventArgs = new SaveNativeObjectAsExternalDocumentRequestEventArgs
		{
			Document = _documents.ActiveDocument,
			NativeObjectId = definition.Id.Value.ToString(),
			NameHint = definition.Name
		};

		await SaveNativeObjectAsExternalDocumentRequested.InvokeAsync(this, eventArgs);
	}

	private void OnDocumentOpening(object? sender, DocumentOpenedEventArgs e)
	{
		var document = (SketchupDocument)e.Document;
		var model = document.Model;

		model.AddObserver(this);
		model.Selection.AddObserver(this);
	}

	/// <inheritdoc />
	public async Task PlaceNewObjectAsync(CustomObject data)
	{
		// This runs before dispatching so the window order is fixed before any tool is pushed onto
		// the model.
		if (OperatingSystem.IsMacOS())
		{
			//With macOS modal dialog are made sub window of the plugin window.
			//However a user wants to work on the model, not the plugin.
			//For this we make the plugin window sub window of the model window.
			//This way the plugin dialog is always shown in front of the model.
			MacOsApplication.Activate();
		}

		await _dispatcher.InvokeAsync(() =>
		{
			var model = _sketchup.ActiveModel;
			int toolId = model.GetActiveToolId();
			// A foreign active tool is popped so the placement tool is not stacked on top of it;
			// -1 means no tool and our own tool id is left in place.
			if (toolId != -1 && toolId != EltadorObjectsToolId)
			{
				model.PopTool();
			}

			switch (data)
			{
				case ExternalDocument externalDocument:
					Place(externalDocument);
					break;
				// Lights and sounds are placed interactively by a tool, while external documents
				// are loaded and placed right away.
				case Light or Sound:
					var tool = _placeCustomToolFactory.Invoke();
					tool.Initialize(data);
					model.PushTool(tool);
					break;
				default:
					// Any other custom object type has no placement path and fails here.
					throw new ArgumentOutOfRangeException(nameof(data), data, null);
			}
		}, DispatchSource.Outdated);
	}

	private void Place(ExternalDocument externalDocument)
	{
		string filepath = externalDocument.Filepath;

		// Make sure all files loaded in this session are created inside an undoable operation.
		// This helps to avoid unexpected data-loss because components cannot be purged this way.
		var model = _sketchup.ActiveModel;
		var definition = model.RunOperation(SketchUp.Objects_ExternalDocument_LoadUndoStep_Name, () =>
		{
			var definition = model.CreateDefinition(Path.GetFileNameWithoutExtension(filepath));
			_customObjectSerializer.Write(definition, externalDocument);
			
			return definition;
		});

		// Placement happens outside the operation, so the undo step covers only creating and
		// tagging the definition.
		model.PlaceComponent(definition, true);
	}

	/// <inheritdoc />
	public async Task SetPreviewOfSelectedObjectAsync(CustomObject data)
	{
		// The custom object attributes are preview data, so can be used immediately,
		// before processing the synchronized event queue, even under sync rendering.
		await _dispatcher.InvokeAndFlushAsync(_eventQueue, () =>
		{
			_logger.LogInformation($"Set Preview from UI");
			var context = GetVerifiedEditContext();
			// Changing type through a preview is refused, since the stored attributes and geometry
			// belong to the old type.
			if (!CanOverwrite(context.CustomObjectData, data))
			{
				throw new ArgumentException("Type of object incompatible with selected object.");
			}

			// The edit tool is re-initialized and the view invalidated so its on-screen gizmo
			// matches the previewed data.
			if (_currentEditTool != null)
			{
				_currentEditTool.Initialize(context.Instance, data);
				_sketchup.ActiveModel.ActiveView.Invalidate();
			}

			// The preview goes to the renderer only; nothing is written to the model until
			// WriteSelectedObjectAsync or SaveData.
			SendToRenderer(context.Instance, data, null);
		}, DispatchSource.Outdated);
	}

	/// <inheritdoc />
	public async Task WriteSelectedObjectAsync(CustomObject data)
	{
		await _dispatcher.InvokeAndFlushAsync(_eventQueue, () =>
		{
			_logger.LogInformation($"Save from UI");
			var context = GetVerifiedEditContext();
			if (!CanOverwrite(context.CustomObjectData, data))
			{
				throw new ArgumentException("Type of object incompatible with selected object.");
			}

			Save(context.Instance, data, null);
		}, DispatchSource.Outdated);
	}

	/// <inheritdoc />
	public async Task EnterEditToolAsync()
	{
		await _dispatcher.InvokeAndFlushAsync(_eventQueue, () =>
		{
			var context = GetVerifiedEditContext();
			if (_currentEditTool != null)
			{
				throw new InvalidOperationException("Edit tool is already active.");
			}

			if (!HasEditTool(context.CustomObjectData))
			{
				throw new InvalidOperationException("Edit tool is not supported for selected instance.");
			}

			// The null check above already guarantees a new tool here, so the coalescing
			// assignment always creates one.
			_currentEditTool ??= _editCustomToolFactory.Invoke();
			_currentEditTool.Initialize(context.Instance, context.CustomObjectData);
			context.Instance.Model.SelectTool(_currentEditTool);

			var eventArgs = new SelectedObjectChangedEventArgs
			{
				CustomObjectData = context.CustomObjectData,
				CanActivateEditTool = false
			};

			// CanActivateEditTool is false because the tool is now active, so the dialog offers no
			// second activation.
			_eventQueue.Invoke(SelectedObjectChanged, this, eventArgs);
		}, DispatchSource.Outdated);
	}

	/// <inheritdoc />
	public async Task SaveNativeObjectAsExternalDocumentAsync(ICadDocument document, string nativeObjectId, string filepath)
	{
		await _dispatcher.InvokeAndFlushAsync(_eventQueue, () =>
		{
			var sketchupDocument = (SketchupDocument)document;
			sketchupDocument.VerifyAccess();
			var model = sketchupDocument.Model;

			// This exception will be shown to the user.
			var entity = model.FindEntityById(new EntityId(int.Parse(nativeObjectId))).Single();
			// Single throws if the id matches no entity or more than one, so only an exact single
			// match reaches this check.
			if (entity is not IComponentDefinition definition)
				throw new ArgumentException("Not a valid component definition.", nameof(nativeObjectId));

			// The file is saved before the definition is emptied, so it keeps the full geometry.
			definition.SaveAs(filepath);

			// Ensure all instances of the document reference the file.
			// This is required to make the file a spatially update reference.
			// Otherwise, we would have to place a dummy object.
			var boundingBox = definition.Bounds;

			model.RunOperation(SketchUp.Commands_ExternalDocument_UndoStep_Name, () =>
			{
				// Geometry is replaced by box edges matching the old bounds, so instances keep
				// their size and stay selectable while the content lives in the file.
				definition.Entities.ClearAndAddFaces(Array.Empty<dvec3>(), Array.Empty<int>());
				definition.Entities.AddBoundingBoxEdges(boundingBox.Item1, boundingBox.Item2);
				_externalDocumentAttributesSerializer.WriteTo(definition, filepath);
			});
		}, DispatchSource.Outdated);
	}

	/// <inheritdoc />
	/// <summary>
	/// This gets called after the edit tool exited, e.g. by the user double clicking in the model.
	/// This restarts custom edit tool.
	/// </summary>
	public void OnActivePathChanged(IModel model)
	{
		// If the tool gets exited by opening an instance for editing, restart edit state.
		if (model.ActivePath.LastOrDefault() is IComponentInstance instance)
		{
			var customObjectData = _customObjectSerializer.Read(instance.Definition);
			if (HasEditTool(customObjectData))
			{
				// The opened instance is closed again and selected instead, so double-clicking a
				// light or sound edits it with the custom tool rather than entering its geometry.
				model.CloseActive();

				model.Selection.Set(instance);
				_currentEditTool ??= _editCustomToolFactory.Invoke();
				_currentEditTool.Initialize(instance, customObjectData);
				model.SelectTool(_currentEditTool);

				var eventArgs = new SelectedObjectChangedEventArgs
				{
					CustomObjectData = customObjectData,
					CanActivateEditTool = false
				};

				_eventQueue.Invoke(SelectedObjectChanged, this, eventArgs);
			}
		}
	}

	/// <inheritdoc />
	public void OnPreSaveModel(IModel model) { }

	/// <inheritdoc />
	public void OnPostSaveModel(IModel model) { }

	/// <inheritdoc />
	public void OnTransactionAbort(IModel model) { }

	/// <inheritdoc />
	public void OnTransactionCommit(IModel model) => Update();


	/// <inheritdoc />
	public void OnTransactionEmpty(IModel model) { }

	/// <inheritdoc />
	public void OnTransactionRedo(IModel model) => Update();

	/// <inheritdoc />
	public void OnTransactionStart(IModel model) { }

	/// <inheritdoc />
	public void OnTransactionUndo(IModel model) => Update();

	/// <inheritdoc />
	public void OnSelectionAdded(ISelection selection, IEntity entity) => UpdateSelection(selection);

	/// <inheritdoc />
	public void OnSelectionBulkChange(ISelection selection) => UpdateSelection(selection);

	/// <inheritdoc />
	public void OnSelectionCleared(ISelection selection) => UpdateSelection(selection);

	/// <inheritdoc />
	public void OnSelectionRemoved(ISelection selection, IEntity entity) => UpdateSelection(selection);

	private void Update()
	{
		// The dialog stores a reference to the instance being edited.
		// This allows reconstructing an invalid custom object menu,
		// after the unexpected view is repaired (e.g. by undoing changes).

		if (_editedInstance != null)
		{
			// An undo can delete the instance under edit; the dialog and tool are then reset to an
			// empty state.
			if (_editedInstance.IsDeleted)
			{
				_editedInstance = null;
				if (_currentEditTool != null)
				{
					_currentEditTool.Initialize(null, null);
				}
				_eventQueue.Invoke(SelectedObjectChanged, this, new SelectedObjectChangedEventArgs());
			}
			else
			{
				// When the instance still exists its data is re-read, since undo or redo may have
				// changed the stored attributes.
				var customObjectData = _customObjectSerializer.Read(_editedInstance.Definition);
				if (_currentEditTool != null)
				{
					_currentEditTool.Initialize(_editedInstance, customObjectData);
				}

				var eventArgs = new SelectedObjectChangedEventArgs
				{
					CustomObjectData = customObjectData,
					CanActivateEditTool = _currentEditTool == null && HasEditTool(customObjectData)
				};

				_eventQueue.Invoke(SelectedObjectChanged, this, eventArgs);
			}
		}
		else
		{
			// With nothing under edit, a transaction may have changed the selection, so it is
			// re-evaluated from scratch.
			var selection = _sketchup.ActiveModel.Selection;
			UpdateSelection(selection);
		}
	}

	private void UpdateSelection(ISelection selection)
	{
		var selectedEntities = selection.ToArray();

		// Only a single selected component instance whose definition carries custom object data
		// becomes the edited instance; any other selection falls through.
		if (selectedEntities.Length == 1 && selectedEntities[0] is IComponentInstance candidateInstance)
		{
			var data = _customObjectSerializer.Read(candidateInstance.Definition);
			if (data != null)
			{
				_editedInstance = candidateInstance;
				if (_currentEditTool != null)
				{
					_currentEditTool.Initialize(candidateInstance, data);
				}

				var eventArgs = new SelectedObjectChangedEventArgs
				{
					CustomObjectData = data,
					CanActivateEditTool = _currentEditTool == null && HasEditTool(data)
				};

				_eventQueue.Invoke(SelectedObjectChanged, this, eventArgs);
				return;
			}
		}

		// The cleared event is sent only when something was being edited, so repeated non-custom
		// selections raise no duplicate events.
		if (_editedInstance != null)
		{
			_editedInstance = null;
			if (_currentEditTool != null)
			{
				_currentEditTool.Initialize(null, null);
			}
			_eventQueue.Invoke(SelectedObjectChanged, this, new SelectedObjectChangedEventArgs());
		}
	}

	(IComponentInstance Instance, CustomObject CustomObjectData) GetVerifiedEditContext()
	{
		if (_editedInstance == null)
		{
			throw new InvalidOperationException("No instance selected for editing.");
		}

		if (_editedInstance.IsDeleted)
		{
			throw new InvalidOperationException("Edited instance was deleted.");
		}

		// The definition is re-read on every call, so callers always get the currently stored data
		// rather than a cached copy.
		var result = _customObjectSerializer.Read(_editedInstance.Definition);
		if (result == null)
		{
			throw new InvalidOperationException("Edited instance isn't a custom object.");
		}

		return (_editedInstance, result);
	}

	private bool HasEditTool(CustomObject? customObject)
	{
		return customObject switch
		{
			Light _ => true,
			Sound _ => true,
			_ => false,
		};
	}

	/// <summary>
	/// Checks whether the data of an instance can be overwritten.
	/// When returning <see langword="true"/>, it's expected that the
	/// instance is updated by calling <see cref="CustomObjectSerializer.Write(IComponentDefinition, CustomObject)"/>,
	/// which'll replace the instance definition's attached custom data
	/// with the new ones and regenerating its geometry.
	/// </summary>
	static bool CanOverwrite(CustomObject oldData, CustomObject newData)
	{
		// Types must match exactly, with one exception: spot and IES lights can be swapped for
		// each other.
		return oldData.GetType() == newData.GetType() ||
		       (oldData is SpotLight or IesLight && newData is SpotLight or IesLight);
	}

	/// <summary>
	/// Saves changed attributes to the instance and regenerates geometry.
	/// </summary>
	private void Save(IComponentInstance instance, CustomObject data, dmat4? transformation)
	{
		// Editing does not go through placing and may be used by input not aware of undo steps
		instance.Model.RunOperation(GetEditTransactionName(data), () =>
		{
			if (transformation != null)
			{
				instance.Transformation = transformation.Value;
			}
			_customObjectSerializer.Write(instance.Definition, data);
		});
	}

	/// <summary>
	/// Get undo step name based on associated command for the edited custom object
	/// </summary>
	/// <returns>Edited text for commands</returns>
	private static string GetEditTransactionName(CustomObject data)
	{
		return data switch
		{
			Light _ => SketchUp.LightEdit_UndoStep_Name,
			Sound _ => SketchUp.Objects_Sound_EditUndoStep_Name,
			ExternalDocument _ => SketchUp.Objects_ExternalDocument_EditUndoStep_Name,
			_ => throw new ArgumentOutOfRangeException(nameof(data), data, null)
		};
	}

	/// <summary>
	/// Sends any changes in appearance of a custom object to the renderer.
	/// </summary>
	/// <param name="instance">Instance being edited</param>
	/// <param name="data">Custom object data</param>
	/// <param name="transformation">Optional transformation to update</param>

	private void SendToRenderer(IComponentInstance instance, CustomObject data, dmat4? transformation)
	{
		var viewport = _currentRenderingStateProvider.CurrentState.LiveViewport;
		// Without a live viewport or exported world data there is nothing to update, so the change
		// is dropped quietly.
		if (viewport == null || !_world.HasData)
			return;

		// Verify that the instance belongs to the active document.
		var model = instance.Model;
		// Edits to a model other than the rendered document are not forwarded, because its ids
		// would not exist in this exported world.
		if (_documents.GetDocument(model) != _currentRenderingStateProvider.CurrentState.RenderedDocument)
			return;

		// Update attributes
		var content = _customObjectSerializer.ToContent(data);
		var definition = _world.GetDefinition(new ExportId(instance.Definition.Id));
		// Records are replaced through with-copies, so only the content or transformation changes
		// and the rest of the definition or instance data is kept.
		var updatedDefinition = definition with { Content = content };

		_world.Replace(definition, updatedDefinition);

		// Update transformation while dragging the gizmo
		if (transformation != null)
		{
			// This ensures we don't modify the view transformation paired with the geometry.
			// The difference is only relevant for later active model changes.
			var inverseEdit = model.EditTransform.Inverse;
			var instanceData = _world.GetInstance(new ExportId(instance.Id));
			// The model's edit transform is inverted and applied first, turning the tool's
			// transformation back into the form stored in the exported world.
			var updatedInstanceData = instanceData with { Transformation = inverseEdit * transformation.Value };
			_world.Replace(instanceData, updatedInstanceData);
		}

		new SynchronizedLiveViewport(viewport, _eventQueue).SetWorld(new ExportedWorld
		{
			Geometry = _world.RootInstance,
			Materials = _materials.CreateSnapshot()
		});
	}

	void ISketchupCustomObjectToolConnector.SetPreviewData(CustomObject data, dmat4 transformation)
	{
		_logger.LogInformation($"Set Preview Data");
		var eventArgs = new SelectedObjectChangedEventArgs
		{
			CustomObjectData = data,
			CanActivateEditTool = false
		};

		_eventQueue.Invoke(SelectedObjectChanged, this, eventArgs);
		// The tool connector is only called while editing, so _editedInstance is expected to be
		// set here; a null throws inside SendToRenderer.
		SendToRenderer(_editedInstance!, data, transformation);
	}

	void ISketchupCustomObjectToolConnector.SaveData(CustomObject data, dmat4 transformation)
	{
		_logger.LogInformation($"Save Data");
		Save(_editedInstance!, data, transformation);
	}

	void ISketchupCustomObjectToolConnector.UpdateAfterToolDeactivation(EditCustomObjectTool tool)
	{
		_logger.LogInformation($"Update After Tool Deactivation");
		// If the tool is still in use, don't apply any changes.
		if (_currentEditTool != tool)
		{
			return;
		}
		_currentEditTool = null;

		if (_editedInstance == null)
		{
			_eventQueue.Invoke(SelectedObjectChanged, this, new SelectedObjectChangedEventArgs());
		}
		else
		{
			var customObjectData = _customObjectSerializer.Read(_editedInstance.Definition);
			// The state of the tool may be restored by undoing changes while it's disabled
			// or inactive, e.g. because the custom object dialog is open.
			var eventArgs =
				new SelectedObjectChangedEventArgs
				{
					CustomObjectData = customObjectData,
					CanActivateEditTool = _currentEditTool == null && HasEditTool(customObjectData)
				};

			_eventQueue.Invoke(SelectedObjectChanged, this, eventArgs);
		}
	}

	void ISketchupCustomObjectToolConnector.RestoreSelectedInstance()
	{
		_logger.LogInformation($"Restore Selected Instance");
		if (_editedInstance == null)
		{
			return;
		}

		var customObjectData = _customObjectSerializer.Read(_editedInstance.Definition);
		_currentEditTool?.Initialize(_editedInstance, customObjectData);
		var eventArgs = new SelectedObjectChangedEventArgs
		{
			CustomObjectData = customObjectData,
			CanActivateEditTool = _currentEditTool == null && HasEditTool(customObjectData)
		};

		_eventQueue.Invoke(SelectedObjectChanged, this, eventArgs);
		// The stored transformation is resent so the renderer drops any unsaved drag preview.
		SendToRenderer(_editedInstance, customObjectData, _editedInstance.Transformation);
	}

	/// <inheritdoc />
	void ISketchupCustomObjectToolConnector.EnterTool(IComponentInstance instance)
	{
		var model = instance.Model;
		// An already active tool is kept as it is; only the selection is moved to the instance.
		if (_currentEditTool == null)
		{
			_currentEditTool = _editCustomToolFactory.Invoke();
			var customObjectData = _customObjectSerializer.Read(instance.Definition);
			_currentEditTool.Initialize(instance, customObjectData);
			model.SelectTool(_currentEditTool);
		}
		model.Selection.Set(instance);

	}
}
