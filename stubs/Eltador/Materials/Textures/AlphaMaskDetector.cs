// Stand-in for the maker's texture library: scans the alpha channel of a bitmap.
using Eltador.Cad.Materials;

namespace Eltador.Materials.Textures;

public class AlphaMaskDetector : IAlphaMaskDetector
{
    public bool HasTransparentPixels(BitmapTextureSource texture)
    {
        if (texture.PixelFormat is not (PixelFormat.Rgba or PixelFormat.BGRA))
            return false;
        for (var i = 3; i < texture.Bitmap.Length; i += 4)
        {
            if (texture.Bitmap[i] < 255)
                return true;
        }
        return false;
    }
}
