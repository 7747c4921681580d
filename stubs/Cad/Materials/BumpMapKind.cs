// Stand-in for the renderer's CAD interface library: how a material's bump map is read.
namespace Eltador.Cad.Materials;

public enum BumpMapKind
{
    None,
    Bump,
    Normal,
    Displacement
}
