// Stand-in for the renderer's CAD interface library: the materials of the host documents.
using Eltador.Cad.Documents;

namespace Eltador.Cad.Materials;

public interface ICadMaterials
{
    bool AreMaterialEventsSupported { get; }
    TextureTransformationUnit TextureTransformationUnit { get; }
    Task<ICadMaterial[]> GetAllMaterialsAsync(ICadDocument document);
    Task<(ICadMaterial, MaterialImportResult)> ImportMaterialAsync(ICadDocument document, string name, Material material);
    Task<string> SanitizeMaterialNameAsync(string materialName);
    Task<MaterialNameValidationResult> ValidateMaterialNameAsync(ICadDocument document, string materialName);
    Task<ICadMaterial[]> GetAppearanceGroupAsync(ICadMaterial material);
    Task SelectMaterialAsync(ICadMaterial material);
    event EventHandler<MaterialAddedEventArgs> MaterialAdded;
    event EventHandler<MaterialRemovedEventArgs> MaterialRemoved;
    event EventHandler<MaterialChangedEventArgs> MaterialChanged;
    event EventHandler<SelectedMaterialChangedEventArgs> SelectedMaterialChanged;
    event EventHandler<MaterialEditorOpenEventArgs> OpenMaterialEditorRequested;
    Task RequestOpenMaterialEditorAsync();
    event EventHandler<AsyncEventArgs> OpenMaterialLibraryRequested;
    Task RequestOpenMaterialLibraryAsync();
}
