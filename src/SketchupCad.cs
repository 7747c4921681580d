/*
 * Bundles eighteen CAD services behind the ICad interface so that callers reach every one of them
 * through a single object. Each service arrives through the constructor as an interface and is
 * exposed unchanged through a get-only property. Nothing is created or chosen here, so whoever
 * builds this object decides every implementation, and the set cannot change after construction.
 */
using Eltador.Cad;
using Eltador.Cad.Assets;
using Eltador.Cad.Documents;
using Eltador.Cad.EmbeddedData;
using Eltador.Cad.Materials;
using Eltador.Cad.RenderingSync;
using Eltador.Cad.SiteLocations;
using Eltador.Cad.Sounds;
using Eltador.Cad.CustomObjects;
using Eltador.Cad.Views;

namespace Eltador.Sketchup.Plugin;

public class SketchupCad : ICad
{
    /// <summary>
    /// Adding a service takes three matching edits: a parameter here, an assignment in the body and
    /// a get-only property, since nothing else wires services in.
    /// </summary>
    public SketchupCad(
        ICadDebug debug,
        ICadConfiguration configuration,
        ICadLicense license,
        ICadEnvironment environment,
        ICadAssets assets,
        ICadSound sound,
        ICadUploadManagement uploadManagement,
        ICadSettings settings,
        ICadFeedbackDialog feedbackDialog,
        ICadAboutDialog aboutDialog,
        ICadRenderingSync renderingSync,
        ICadDocuments documents,
        ICadEmbeddedData embeddedData,
        ICadViews views,
        ICadStoredRenderings storedRenderings,
        ICadMaterials materials,
        ICadSiteLocations siteLocations,
        ICadCustomObjects customObjects
    )
    {
        // Arguments are stored as given, so each property returns exactly the instance the caller
        // passed in, including any shared with other parts of the plugin.
        Debug = debug;
        Configuration = configuration;
        License = license;
        Environment = environment;
        Assets = assets;
        Sound = sound;
        UploadManagement = uploadManagement;
        Settings = settings;
        FeedbackDialog = feedbackDialog;
        AboutDialog = aboutDialog;
        RenderingSync = renderingSync;
        Documents = documents;
        EmbeddedData = embeddedData;
        Views = views;
        StoredRenderings = storedRenderings;
        Materials = materials;
        SiteLocations = siteLocations;
        CustomObjects = customObjects;
    }

    /// <summary>
    /// With no setters, replacing a service means building a new object rather than changing this
    /// one.
    /// </summary>
    public ICadDebug Debug { get; }

    public ICadConfiguration Configuration { get; }

    public ICadLicense License { get; }

    public ICadEnvironment Environment { get; }

    public ICadAssets Assets { get; }

    public ICadSound Sound { get; }

    public ICadUploadManagement UploadManagement { get; }

    public ICadSettings Settings { get; }

    public ICadFeedbackDialog FeedbackDialog { get; }

    public ICadAboutDialog AboutDialog { get; }

    public ICadRenderingSync RenderingSync { get; }

    public ICadDocuments Documents { get; }

    public ICadEmbeddedData EmbeddedData { get;  }

    public ICadViews Views { get; }

    public ICadStoredRenderings StoredRenderings { get; }

    public ICadMaterials Materials { get; }

    public ICadSiteLocations SiteLocations { get; }

    public ICadCustomObjects CustomObjects { get; }
}
