// Stand-in for the renderer's CAD interface library: the request to open the material editor.
namespace Eltador.Cad.Materials;

public class MaterialEditorOpenEventArgs : AsyncEventArgs
{
    public ICadMaterial? SelectedMaterial { get; init; }
}
