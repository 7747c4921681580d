// Stand-in for the renderer's CAD interface library: the event of a removed material.
namespace Eltador.Cad.Materials;

public class MaterialRemovedEventArgs : EventArgs
{
    public ICadMaterial Material { get; init; }
}
