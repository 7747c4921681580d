// Stand-in for the maker's texture library: finds out whether a texture's alpha channel is used.
using Eltador.Cad.Materials;

namespace Eltador.Materials.Textures;

public interface IAlphaMaskDetector
{
    /// <summary>True if a pixel of an Rgba/BGRA texture has alpha below 255; false for formats without alpha.</summary>
    bool HasTransparentPixels(BitmapTextureSource texture);
}
