// Stand-in for the renderer's CAD interface library: the pixel layout of a bitmap.
namespace Eltador.Cad.Materials;

public enum PixelFormat
{
    Rgb,
    BGR,
    Rgba,
    BGRA
}
