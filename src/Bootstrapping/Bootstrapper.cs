/*
 * Registers the SketchUp plugin's services in a Microsoft dependency-injection service collection.
 * RegisterTypes maps the Cad-layer and plugin interfaces onto SketchUp-backed classes and adds the
 * remote connection, process and dispatcher plumbing. It then adds the parsers, caches, observers,
 * serializers, tools and light and sound strategies. The caller passes an IServiceCollection to
 * RegisterTypes; the method itself never asks the collection for an instance. Several concrete
 * classes are registered under more than one interface, so one class answers both a general Cad
 * contract and a SketchUp-specific one.
 */
using Eltador.Bootstrapping;
using Eltador.Cad;
using Eltador.Cad.Assets;
using Eltador.Cad.CustomObjects;
using Eltador.Cad.Documents;
using Eltador.Cad.EmbeddedData;
using Eltador.Cad.Materials;
using Eltador.Cad.Models;
using Eltador.Cad.Preferences;
using Eltador.Cad.Remote;
using Eltador.Cad.RenderingSync;
using Eltador.Cad.SiteLocations;
using Eltador.Cad.Sounds;
using Eltador.Cad.Views;
using Eltador.Execution;
using Eltador.FileSystem;
using Eltador.IO;
using Eltador.Localization;
using Eltador.Materials.Textures;
using Eltador.Settings;
using Eltador.Sketchup.Plugin;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.Plugin.Observers;
using Eltador.Sketchup.Plugin.SceneManagement;
using Eltador.Sketchup.Plugin.Tools;
using Eltador.Sketchup.Plugin.Utilities;
using Eltador.Sketchup.SketchupApi.RubyImpl.Sketchup;
using Eltador.Sketchup.SketchupApi.RubyImpl.UI;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Sketchup.SketchupApi.UI;
using Eltador.Threading;
using Eltador.WorldExport;
using Microsoft.Extensions.DependencyInjection;

namespace Eltador.Sketchup.Plugin.Bootstrapping
{
	public class Bootstrapper
	{
		/// <summary>
		/// Only adds registrations to the given collection. The AddTransient calls add a new
		/// descriptor each time, so calling this twice on one collection adds those entries twice.
		/// </summary>
		public void RegisterTypes(IServiceCollection container)
		{
			// These are the SketchUp API entry points: the UI factory, the SketchUp factory and
			// the ISketchup wrapper. ICustomObjectStrategy.CreateAdditionalEditTools takes the
			// last two as parameters.
			container.RegisterInterfaceAndTypeSingleton<IUiFactory, UiFactory>();
			container.RegisterInterfaceAndTypeSingleton<ISketchupFactory, SketchupFactory>();
			// The full name is needed because the namespace Eltador.Sketchup also matches the
			// simple name Sketchup.
			container.RegisterInterfaceAndTypeSingleton<ISketchup, global::Eltador.Sketchup.SketchupApi.RubyImpl.Sketchup.Sketchup>();

			// Each Eltador.Cad contract from here to the custom objects is registered with a
			// SketchUp-backed class through the same singleton helper.
			container.RegisterInterfaceAndTypeSingleton<ICad, SketchupCad>();
			container.RegisterInterfaceAndTypeSingleton<ICadDebug, SketchupDebug>();
			container.RegisterInterfaceAndTypeSingleton<ICadConfiguration, SketchupConfiguration>();
			container.RegisterInterfaceAndTypeSingleton<ICadLicense, SketchupLicense>();
			container.RegisterInterfaceAndTypeSingleton<ICadEnvironment, SketchupEnvironment>();
			container.RegisterInterfaceAndTypeSingleton<ICadAssets, SketchupAssets>();
			container.RegisterInterfaceAndTypeSingleton<ICadSound, SketchupSound>();
			container.RegisterInterfaceAndTypeSingleton<ICadUploadManagement, SketchupUploadManagement>();
			container.RegisterInterfaceAndTypeSingleton<ICadSettings, SketchupSettings>();
			container.RegisterInterfaceAndTypeSingleton<ICadFeedbackDialog, SketchupFeedbackDialog>();
			container.RegisterInterfaceAndTypeSingleton<ICadAboutDialog, SketchupAboutDialog>();
			container.RegisterInterfaceAndTypeSingleton<ICadRenderingSync, SketchupRenderingSync>();
			// SketchupDocuments is registered under both ICadDocuments and ISketchupDocuments.
			// ISketchupDocuments extends ICadDocuments with lookup by model, a closed-document
			// check and opening and closing events.
			container.RegisterInterfaceAndTypeSingleton<ICadDocuments, SketchupDocuments>();
			container.RegisterInterfaceAndTypeSingleton<ISketchupDocuments, SketchupDocuments>();
			container.RegisterInterfaceAndTypeSingleton<ICadEmbeddedData, SketchupEmbeddedData>();
			// SketchupViews likewise backs both ICadViews and ISketchupViews, which adds lookup of
			// a view by SketchUp page.
			container.RegisterInterfaceAndTypeSingleton<ICadViews, SketchupViews>();
			container.RegisterInterfaceAndTypeSingleton<ISketchupViews, SketchupViews>();
			container.RegisterInterfaceAndTypeSingleton<ICadStoredRenderings, SketchupStoredRenderings>();
			container.RegisterInterfaceAndTypeSingleton<ICadMaterials, SketchupMaterials>();
			container.RegisterInterfaceAndTypeSingleton<ICadSiteLocations, SketchupSiteLocations>();
			// SketchupCustomObjects is registered again further down as
			// ISketchupCustomObjectToolConnector, the interface through which the custom object
			// tools preview and save data.
			container.RegisterInterfaceAndTypeSingleton<ICadCustomObjects, SketchupCustomObjects>();

			// Remote connection: RemoteCadServer is added with AddTransient, so each resolution
			// builds a new server object.
			container.RegisterInterfaceAndTypeSingleton<ICadConsumer, RemoteCadConsumer>();
			container.AddTransient<RemoteCadServer>();
			container.RegisterType<IProcessProvider, ProcessProvider>();
			container.RegisterType<IProcessStartInfoProvider, EltadorProcessStartInfoProvider>();
			container.RegisterOperatingSystemDispatcher();
			container.RegisterInterfaceAndTypeSingleton<ICadDispatcher, SketchupCadDispatcher>();
			container.RegisterType<ICadConnectionRestartDispatcher, CadConnectionRestartDispatcher>();
			container.RegisterInterfaceAndTypeSingleton<ISynchronizedEventQueue, SynchronizedEventQueue>();

			// The world tree and the materials collection are registered with the singleton
			// helper, next to the parsers that read SketchUp views, shadows and materials.
			container.RegisterInterfaceAndTypeSingleton<IModifiableWorldTree, ModifiableWorldTree>();
			container.RegisterInterfaceAndTypeSingleton<IModifiableMaterialsCollection, ModifiableMaterialsCollection>();
			// SketchupViewParser and SketchupShadowInfoParser are registered here under their
			// interfaces and again below as concrete transient types, so they can be requested
			// either way.
			container.RegisterType<ISketchupViewParser, SketchupViewParser>();
			container.RegisterType<ISketchupShadowInfoParser, SketchupShadowInfoParser>();
			container.RegisterType<ISketchupMaterialParser, SketchupMaterialParser>();
			container.RegisterType<ISketchupMaterialUpdater, SketchupMaterialUpdater>();
			container.RegisterType<IAlphaMaskDetector, AlphaMaskDetector>();
			// SketchupTextureCache has no interface registration in this method, so consumers must
			// request the class itself. The same holds for CurrentRenderingStateProvider,
			// SketchupUiDefinition and RenderInstancesObserver.
			container.RegisterSingleton<SketchupTextureCache>();
			container.RegisterInterfaceAndTypeSingleton<IEditTransformCache, EditTransformCache>();
			container.RegisterType<ISketchupExportIdGenerator, SketchupExportIdGenerator>();
			container.RegisterType<IEltadorAssetManager, EltadorAssetManager>();
			container.RegisterSingleton<CurrentRenderingStateProvider>();
			// This is the second registration of SketchupCustomObjects, this time for the
			// tool-facing connector.
			container.RegisterInterfaceAndTypeSingleton<ISketchupCustomObjectToolConnector, SketchupCustomObjects>();
			container.RegisterType<ISketchupNativeModelLoader, SketchupNativeModelLoader>();
			container.RegisterType<ICustomObjectStrategyFactory, CustomObjectStrategyFactory>();
			// External document observing uses three registrations: the observers collection, a
			// factory whose CreateExternalDocumentFileObserver takes a SketchupDocument, and the
			// observer type. Users attach the observer with Initialize(model) and detach it with
			// Uninitialize.
			container.RegisterSingleton<ExternalDocumentFileObservers>();
			container.RegisterInterfaceAndTypeSingleton<IExternalDocumentFileObserverFactory, ExternalDocumentFileObserverFactory>();
			container.RegisterType<IExternalDocumentFileObserver, ExternalDocumentFileObserver>();
			container.RegisterSingleton<SketchupUiDefinition>();
			container.RegisterType<ISpecialPaths, SpecialPaths>();
			container.RegisterType<IFileSystemProvider, NativeFileSystemProvider>();
			container.RegisterType<ICompanyDirectoryProvider, CompanyDirectoryProvider>();
			container.RegisterType<ILanguageSettingProvider, LanguageSettingProvider>();
			container.RegisterSingleton<RenderInstancesObserver>();
			container.RegisterType<ISketchupTextureExtractor, ImageRepTextureExtractor>();
			// Everything added with AddTransient from here down gets a new instance on each
			// resolution, so any state these serializers, tools and strategies hold stays per
			// instance.
			container.AddTransient<SerializedExternalDocumentAttributesSerializer>();
			container.AddTransient<CustomObjectSerializer>();
			container.AddTransient<SerializedLightAttributesSerializer>();
			container.AddTransient<SerializedSoundAttributesSerializer>();
			container.AddTransient<AppObserver>();
			container.AddTransient<AssetPlacementStrategy>();
			container.AddTransient<AssetAttributeSerializer>();
			container.AddTransient<SketchupRenderingSessionFactory>();
			container.AddTransient<SketchupViewFactory>();
			container.AddTransient<NativeViewEditor>();
			container.AddTransient<SketchupMaterialFactory>();
			container.AddTransient<SerializedMaterialAttributeSerializer>();
			container.AddTransient<SerializedMaterialCreator>();
			container.AddTransient<SketchupShadowInfoParser>();
			// Both custom object tools get a RegisterFunc registration here and a direct transient
			// registration a few lines below.
			container.RegisterFunc<PlaceCustomObjectTool>();
			container.RegisterFunc<EditCustomObjectTool>();
			container.AddTransient<SketchupGeometryParser>();
			container.AddTransient<SketchupSectionPlaneParser>();
			container.AddTransient<SketchupViewParser>();
			container.AddTransient<SketchupTransactionExecutor>();
			container.AddTransient<AssetModificator>();
			container.AddTransient<PlaceCustomObjectTool>();
			container.AddTransient<EditCustomObjectTool>();
			// There are six light strategy types plus a sound strategy, each registered as its own
			// transient type.
			container.AddTransient<SpotLightStrategy>();
			container.AddTransient<IesLightStrategy>();
			container.AddTransient<LinearLightStrategy>();
			container.AddTransient<RectangularLightStrategy>();
			container.AddTransient<DiskLightStrategy>();
			container.AddTransient<PointLightStrategy>();
			container.AddTransient<SoundStrategy>();
			container.AddTransient<ParametricOptionsSerializer>();
		}
	}
}
