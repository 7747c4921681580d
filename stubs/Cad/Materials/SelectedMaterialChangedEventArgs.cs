// Stand-in for the renderer's CAD interface library: the event of a changed material selection (null: none).
namespace Eltador.Cad.Materials;

public class SelectedMaterialChangedEventArgs : EventArgs
{
    public ICadMaterial? SelectedMaterial { get; init; }
}
