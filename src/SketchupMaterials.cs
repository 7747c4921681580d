/*
 * Keeps a per-document cache that pairs each native SketchUp material with its SketchupMaterial
 * wrapper, and turns native material callbacks into CAD material events. When a document opens,
 * this instance registers as an observer of the model's materials and fills that document's cache;
 * when the document closes, its cache is dropped. Native callbacks for add, remove, change,
 * undo/redo, set-current and attribute-dictionary change update the cache and send events through
 * the synchronized event queue. Public operations run their work through the dispatcher and verify
 * document access first; an import also runs inside a named model operation. While this class
 * itself adds a material or changes the current one, the shared _suppressSelectionEvent flag makes
 * the matching native callbacks return early, so the calling code can wrap, cache and raise the
 * events itself.
 */
using Eltador.Async;
using Eltador.Core;
using Eltador.Cad.Documents;
using Eltador.Cad.Materials;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Sketchup.Plugin.Export;
using IModel=Eltador.Sketchup.SketchupApi.Sketchup.IModel;
using IMaterial=Eltador.Sketchup.SketchupApi.Sketchup.IMaterial;
using Eltador.Localization;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin
{
   public class SketchupMaterials : ICadMaterials, IMaterialsObserver, IEntityObserver
   {
      private readonly ISketchupDocuments _documents;
      private readonly SketchupMaterialFactory _materialFactory;
      private readonly ICadDispatcher _dispatcher;
      private readonly ILogger _logger;
      private readonly ISketchupMaterialUpdater _materialUpdater;
      private readonly ISynchronizedEventQueue _eventQueue;

      /// <summary>
      /// True only while this class adds a native material or sets Model.Materials.Current;
      /// OnMaterialAdd and OnMaterialSetCurrent return at once while it is set.
      /// </summary>
      private bool _suppressSelectionEvent;

      /// <summary>
      /// Outer key is the document, inner key the native material. Entries come from document
      /// opening, OnMaterialAdd and ImportMaterialAsync, and leave through OnMaterialRemove and
      /// document closing; the indexer lookups used throughout throw KeyNotFoundException for a
      /// document that never got an entry.
      /// </summary>
      private readonly Dictionary<ICadDocument, Dictionary<IMaterial, SketchupMaterial>> _allMaterials = new Dictionary<ICadDocument, Dictionary<IMaterial, SketchupMaterial>>();

      public SketchupMaterials(
         ISketchupDocuments documents,
         SketchupMaterialFactory materialFactory,
         ICadDispatcher dispatcher,
         ILogger logger,
         ISketchupMaterialUpdater materialUpdater,
         ISynchronizedEventQueue eventQueue)
      {
         _documents = documents;
         _materialFactory = materialFactory;
         _dispatcher = dispatcher;
         _logger = logger;
         _materialUpdater = materialUpdater;
         _eventQueue = eventQueue;

         // Only documents opened after these subscriptions get a cache entry, because nothing else
         // adds an outer key.
         _documents.DocumentOpening += OnDocumentOpening;
         _documents.DocumentClosing += OnDocumentClosing;
      }

      public bool AreMaterialEventsSupported => true;

      public TextureTransformationUnit  TextureTransformationUnit => TextureTransformationUnit.Meters;

      private void OnDocumentOpening(object sender, DocumentOpenedEventArgs e)
      {
         // Throws InvalidCastException if the opened document is not a SketchupDocument.
         var sketchupDocument = (SketchupDocument) e.Document;

         var model = sketchupDocument.Model;

         // The observer is attached before the existing materials are wrapped. CreateMaterial also
         // attaches this instance to each material's "Eltador.Material" attribute dictionary, if
         // it has one.
         model.Materials.AddObserver(this);

         var cadMaterials = model.Materials.GetAllMaterials()
            .ToDictionary(x => x,
               x => CreateMaterial(sketchupDocument, x));

         // Assigning through the indexer replaces an earlier cache for the same document instead
         // of throwing.
         _allMaterials[sketchupDocument] = cadMaterials;
      }

      private void OnDocumentClosing(object sender, DocumentClosedEventArgs e)
      {
         _allMaterials.Remove(e.Document);
      }

      public async Task<ICadMaterial[]> GetAllMaterialsAsync(ICadDocument document)
      {
         return await _dispatcher.InvokeAsync(() =>
         {
            VerifyAccess(document);
            // The array is a snapshot, so later cache changes do not alter what the caller
            // received.
            return _allMaterials[document].Values.ToArray<ICadMaterial>();
         });
      }

      public async Task<(ICadMaterial, MaterialImportResult)> ImportMaterialAsync(ICadDocument document, string name, Material material)
      {
         (SketchupMaterial m, MaterialImportResult result) = await _dispatcher.InvokeAndFlushAsync(_eventQueue, () =>
         {
            IModel model = GetVerifiedModel(document);
            // The lookup, add, update and selection are grouped under one undo step named by the
            // localized string, and the lambda's tuple is returned.
            return model.RunOperation(Localization.SketchUp.MaterialEdit_Import_UndoStep_Name,
               () =>
               {
                  SketchupMaterial cadMaterial;
                  MaterialImportResult result;
                  // Matching ignores case, so importing "Brick" while "brick" exists takes the
                  // Overwritten path and updates the existing material.
                  IMaterial nativeMaterial = GetNativeMaterial(model, name);

                  if (nativeMaterial == null)
                  {
                     try
                     {
                        // Suppressed so OnMaterialAdd ignores this add; the material is wrapped
                        // and cached below, after its properties have been applied.
                        _suppressSelectionEvent = true;
                        nativeMaterial = model.Materials.Add(name);
                     }
                     finally
                     {
                        _suppressSelectionEvent = false;
                     }
                     result = MaterialImportResult.Added;

                     // Apply before creating CadMaterial, because the handiness is stored with the color
                     _materialUpdater.UpdateMaterial(nativeMaterial, material);

                     cadMaterial = CreateMaterial((SketchupDocument)document, nativeMaterial);
                     _allMaterials[document][nativeMaterial] = cadMaterial;
                     SelectMaterialWithSuppressedSelectionEvent(model, nativeMaterial);
                  }
                  else
                  {
                     result = MaterialImportResult.Overwritten;
                     _materialUpdater.UpdateMaterial(nativeMaterial, material);
                     // An existing native material was cached when the document opened or by
                     // OnMaterialAdd, so its wrapper is reused rather than created again.
                     cadMaterial = _allMaterials[document][nativeMaterial];
                  }

                  // On the Added path the material is selected a second time here; both selections
                  // are suppressed, and the selection event is raised explicitly below.
                  SelectMaterialWithSuppressedSelectionEvent(model, nativeMaterial);

                  if (result == MaterialImportResult.Added)
                  {
                     // MaterialAdded is queued before SelectedMaterialChanged, so listeners learn
                     // of a new material before it is reported as selected.
                     RaiseMaterialAdded(cadMaterial);
                  }

                  RaiseSelectedMaterialChanged(cadMaterial);
                     
                  return (cadMaterial, result);
               });
         });

         return (m, result);
      }

      private IMaterial GetNativeMaterial(IModel model, string name)
      {
         return model.Materials.GetAllMaterials()
            .FirstOrDefault(m => m.DisplayName.Equals(name, StringComparison.OrdinalIgnoreCase));
      }

      public Task<string> SanitizeMaterialNameAsync(string materialName)
      {
         // https://extensions.sketchup.com/articles/sketchup-c-api-changelog section before SketchUp 2018
         // Material name limited to 29990 characters

         int nameLength = Math.Min(materialName.Length, 29990);
         // Example: a 30000-character name keeps its first 29990 characters; a shorter name comes
         // back unchanged.
         string validatedName = materialName.Substring(0, nameLength);
         
         return Task.FromResult(validatedName);
      }

      public async Task<MaterialNameValidationResult> ValidateMaterialNameAsync(ICadDocument document, string materialName)
      {
         return await _dispatcher.InvokeAsync(() =>
         {
            IModel model = GetVerifiedModel(document);
            // IsNameValid is always true here; duplicates are counted with the same
            // case-insensitive display-name match that GetNativeMaterial uses, so 0 means the name
            // is unused.
            return new MaterialNameValidationResult()
            {                
               IsNameValid = true,
               NumberOfNameDuplicates = model.Materials.GetAllMaterials().Count(m => m.DisplayName.Equals(materialName, StringComparison.OrdinalIgnoreCase)),
            };
         });
      }

      public Task<ICadMaterial[]> GetAppearanceGroupAsync(ICadMaterial material)
      {
         // Each material forms an appearance group of its own.
         return Task.FromResult(new[] { material });
      }

      public async Task SelectMaterialAsync(ICadMaterial material)
      {
         // A null material completes at once, without going through the dispatcher.
         if (material == null)
         {
            // Ok, no Material -> nothing to select
            return;
         }

         // Only wrappers of this type carry the native material that can be made current.
         if (material is SketchupMaterial sketchupMaterial == false)
         {
            throw new ArgumentException(@"Only SketchupMaterials can be selected", nameof(material));
         }

         await _dispatcher.InvokeAsync(() =>
         {
            sketchupMaterial.VerifyAccess();
            SelectMaterialWithSuppressedSelectionEvent(sketchupMaterial.Material.Model, sketchupMaterial.Material);
         });
      }

      private void SelectMaterialWithSuppressedSelectionEvent(IModel model, IMaterial material)
      {
         // The finally block clears the flag even if setting Current throws, so later native
         // callbacks are not ignored for good.
         try
         {
            _suppressSelectionEvent = true;
            model.Materials.Current = material;
         }
         finally
         {
            _suppressSelectionEvent = false;
         }
      }

      public event EventHandler<MaterialAddedEventArgs> MaterialAdded;
      public event EventHandler<MaterialRemovedEventArgs> MaterialRemoved;
      public event EventHandler<MaterialChangedEventArgs> MaterialChanged;
      public event EventHandler<SelectedMaterialChangedEventArgs> SelectedMaterialChanged;
      public event EventHandler<MaterialEditorOpenEventArgs> OpenMaterialEditorRequested;

      public async Task RequestOpenMaterialEditorAsync()
      {
         // SelectedMaterial is null when the active document is not a SketchupDocument or no
         // material is current.
         var cadMaterial = _documents.ActiveDocument is SketchupDocument sketchupDocument ? GetCadMaterial(sketchupDocument.Model.Materials.Current) : null;
         await OpenMaterialEditorRequested.InvokeAsync(this, new MaterialEditorOpenEventArgs()
         {
            SelectedMaterial = cadMaterial,
         });
      }

      public event EventHandler<AsyncEventArgs> OpenMaterialLibraryRequested;

      public async Task RequestOpenMaterialLibraryAsync()
      {
         await OpenMaterialLibraryRequested.InvokeAsync(this, new AsyncEventArgs());
      }

      public void OnMaterialAdd(IMaterial material)
      {
         if (_suppressSelectionEvent)
         {
            return;
         }

         SketchupDocument document = _documents.GetDocument(material.Model);

         // A material that is already cached is only logged at debug level, and no event is
         // raised.
         if (_allMaterials[document].ContainsKey(material))
         {
            _logger.LogDebug($"Added material already in cache: {material}");
            return;
         }

         SketchupMaterial sketchupMaterial = CreateMaterial(document, material);
         _allMaterials[document][material] = sketchupMaterial;

         RaiseMaterialAdded(sketchupMaterial);
      }

      public void OnMaterialRemove(IMaterial material)
      {
         // The material's document is not looked up; each document's cache is searched, and the
         // first match is removed and reported.
         foreach (Dictionary<IMaterial, SketchupMaterial> materials in _allMaterials.Values)
         {
            if (materials.TryGetValue(material, out SketchupMaterial cadMaterial))
            {
               materials.Remove(material);
                  
               _eventQueue.Invoke(MaterialRemoved, this, new MaterialRemovedEventArgs()
               {
                  Material = cadMaterial,
               });

               return;
            }
         }

         _logger.LogError($"Removed material not in cache: {material}");

      }

      public void OnMaterialChange(IMaterial material)
      {
         // A material without a model is looked up in the active document's cache.
         ICadDocument document = material.Model != null ? _documents.GetDocument(material.Model) : _documents.ActiveDocument;

         if (_allMaterials[document].TryGetValue(material, out SketchupMaterial cadMaterial) == false)
         {
            _logger.LogError($"Changed material not in cache: {material}");
            return;
         }

         IAttributeDictionary eltadorDictionary = material.AttributeDictionary("Eltador.Material", false);

         if (eltadorDictionary != null)
         {
            // HACK: we need to re-register as we need to be the first observer
            eltadorDictionary.RemoveObserver(this);
            eltadorDictionary.AddObserver(this);
         }

         // The wrapper is refreshed from the native material before listeners receive
         // MaterialChanged.
         cadMaterial.Update();

         _eventQueue.Invoke(MaterialChanged, this, new MaterialChangedEventArgs()
         {
            Material = cadMaterial,
         });
      }

      public void OnMaterialUndoRedo(IMaterial material)
      {
         // Undo and redo take the change path, so the wrapper is refreshed and MaterialChanged is
         // raised.
         OnMaterialChange(material);
      }

      public void OnMaterialSetCurrent(IMaterial material)
      {
         if (_suppressSelectionEvent)
         {
            return;
         }

         // A null current material yields a null SelectedMaterial in the event.
         ICadMaterial cadMaterial = GetCadMaterial(material);

         RaiseSelectedMaterialChanged(cadMaterial);
      }

      private ICadMaterial GetCadMaterial(IMaterial material)
      {
         if (material is null)
         {
            return null;
         }

         IModel model = material.Model;

         if (model is null)
         {
            // A material without a model gets a new library wrapper on each call and is never
            // cached.
            return _materialFactory.CreateLibraryMaterial(material);
         }

         SketchupDocument document = _documents.GetDocument(model);

         return _allMaterials[document][material];  
      }

      public void OnChangeEntity(IEntity entity)
      {
         if (entity is IAttributeDictionary eltadorDictionary && eltadorDictionary.IsDeleted == false)
         {
            // The material is taken from two Parent levels above the dictionary; a dictionary
            // owned by anything else is ignored.
            IMaterial material = eltadorDictionary.Parent?.Parent as IMaterial;

            if (material != null)
            {
               OnMaterialChange(material);
            }
         }
      }

      /// <summary>
      /// Erasures need no handling here; material removals arrive through OnMaterialRemove.
      /// </summary>
      public void OnEraseEntity(IEntity entity)
      {
         // Noop
      }

      private SketchupMaterial CreateMaterial(SketchupDocument document, IMaterial material)
      {
         // Observing the "Eltador.Material" dictionary routes its changes through OnChangeEntity
         // to OnMaterialChange; a material without that dictionary gets no entity observer.
         material.AttributeDictionary("Eltador.Material", false)?.AddObserver(this);
         
         return _materialFactory.CreateMaterial(document, material);
      }

      private void RaiseMaterialAdded(ICadMaterial cadMaterial)
      {
         // MaterialAdded and SelectedMaterialChanged are both sent through _eventQueue rather than
         // invoked directly.
         _eventQueue.Invoke(MaterialAdded, this, new MaterialAddedEventArgs()
         {
            Material = cadMaterial,
         });
      }

      private void RaiseSelectedMaterialChanged(ICadMaterial cadMaterial)
      {
         _eventQueue.Invoke(SelectedMaterialChanged, this, new SelectedMaterialChangedEventArgs()
         {
            SelectedMaterial = cadMaterial,
         });
      }

      /// <summary>
      /// The model is discarded; only the access check matters.
      /// </summary>
      private void VerifyAccess(ICadDocument document) => GetVerifiedModel(document);

      private IModel GetVerifiedModel(ICadDocument document)
      {
         var sketchupDocument = (SketchupDocument)document;
         // Access is checked before the model is returned, so each public dispatcher callback that
         // uses this verifies the document first.
         sketchupDocument.VerifyAccess();
         return sketchupDocument.Model;
      }
   }
}
