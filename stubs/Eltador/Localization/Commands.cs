// Stand-in for the maker's localized texts: toolbar and menu commands (English).
namespace Eltador.Localization;

/// <summary>
/// Each text here is a fixed English string and does not follow the current UI culture; the {0}
/// placeholders come back unfilled.
/// </summary>
public static class Commands
{
    public static string Start_Title => "Start";
    public static string Start_HelpText => "Starts the renderer and mirrors the model into it.";
    public static string Start_Progress_Geometry_Name => "Exporting geometry";
    public static string Start_Progress_Materials_Name => "Exporting materials";
    public static string RequireOpenDocument => "Open a model first.";
    public static string LiveUpdates_Title => "Live Updates";
    public static string LiveUpdates_Enable_HelpText => "Sends changes of the model to the renderer as they happen.";
    public static string CameraSync_Title => "Camera Sync";
    public static string CameraSync_Enable_HelpText => "Keeps the renderer's camera in step with the {0} camera.";
    public static string ActiveDocument_Title => "Active Document";
    public static string ActiveDocument_HelpText => "Makes this model the one shown in the renderer.";
    public static string ActiveDocument_RequireOpenDocumentAndRenderer => "Open a model and start the renderer first.";
    public static string AssetLibrary_Title => "Asset Library";
    public static string AssetLibrary_HelpText => "Opens the asset library to place assets into the {0} model.";
    public static string MaterialLibrary_Title => "Material Library";
    public static string MaterialLibrary_HelpText => "Opens the material library to use its materials in {0}.";
    public static string MaterialEditor_Title => "Material Editor";
    public static string MaterialEditor_HelpText => "Opens the material editor for the selected material.";
    public static string UploadManagement_Title => "Upload Management";
    public static string UploadManagement_HelpText => "Shows and manages your uploads.";
    public static string GeneralSettings_Title => "Settings";
    public static string GeneralSettings_HelpText => "Opens the general settings.";
    public static string Feedback_HelpText => "Sends feedback or an error report.";
    public static string About_Title => "About";
    public static string About_HelpText => "Shows version and licence information.";
    public static string BuyEltador_Title => "Buy";
    public static string BuyEltador_HelpText => "Opens the store to buy a licence.";
    public static string UserArea_Title => "User Area";
    public static string UserArea_HelpText => "Opens your user account page.";
}
