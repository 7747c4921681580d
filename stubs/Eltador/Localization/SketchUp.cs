// Stand-in for the maker's localized texts: host-specific texts such as undo step names (English).
namespace Eltador.Localization;

/// <summary>
/// Each text here is a fixed English string and does not follow the current UI culture.
/// </summary>
public static class SketchUp
{
    public static string Objects_ExternalDocument_LoadUndoStep_Name => "Load External Document";
    public static string Commands_ExternalDocument_UndoStep_Name => "Save as External Document";
    public static string LightEdit_UndoStep_Name => "Edit Light";
    public static string Objects_Sound_EditUndoStep_Name => "Edit Sound";
    public static string Objects_ExternalDocument_EditUndoStep_Name => "Edit External Document";
    public static string EmbeddeData_SaveUndoStep_Name => "Save Data";
    public static string EmbeddedData_DeleteUndoStep_Name => "Delete Data";
    public static string MaterialEdit_Title => "Edit Material";
    public static string MaterialEdit_Import_UndoStep_Name => "Import Material";
    public static string View_Name => "View";
    public static string Objects_Lights_PlaceUndoStep_Name => "Place Light";
    public static string Objects_Sound_Place_Name => "Place Sound";
    public static string Objects_Title => "Objects";
    public static string Assets_PlaceUndoStep_Name => "Place Asset";
    public static string Assets_OperationsUndoStep_Name => "Asset Operations";
    public static string Objects_HelpText => "Places lights and sounds into the model.";
}
