// Stand-in for the renderer's CAD interface library: the event of an added material.
namespace Eltador.Cad.Materials;

public class MaterialAddedEventArgs : EventArgs
{
    public ICadMaterial Material { get; init; }
}
