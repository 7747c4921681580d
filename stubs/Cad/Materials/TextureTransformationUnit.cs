// Stand-in for the renderer's CAD interface library: the unit of texture sizes.
namespace Eltador.Cad.Materials;

public enum TextureTransformationUnit
{
    Meters
}
