// Stand-in for the renderer's CAD interface library: the event of a changed material.
namespace Eltador.Cad.Materials;

public class MaterialChangedEventArgs : EventArgs
{
    public ICadMaterial Material { get; init; }
}
