// Stand-in for the renderer's CAD interface library: the kind of a material.
namespace Eltador.Cad.Materials;

public enum MaterialKind
{
    Generic,
    Grass,
    Water,
    Foliage,
    Clearcoat,
    Carpet,
    SelfIlluminated
}
