/*
 * Copies a texture's image representation into a tightly packed bitmap. It picks a pixel format
 * from the bit depth and platform, strips any per-row padding, then packages the bytes with the
 * dimensions and file name.
 */
using System;
using Eltador.Cad.Materials;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

public class ImageRepTextureExtractor : ISketchupTextureExtractor
{
    public BitmapTextureSource ExtractTexture(ITexture texture)
    {
        var imgRep        = texture.ImageRep(true);
        var bitsPerPexel  = imgRep.BitsPerPixel;
        // 24 bits map to three-channel formats and 32 bits to four-channel ones, with RGB channel
        // order on macOS and BGR elsewhere; any other depth throws.
        var pixelFormat = bitsPerPexel switch
                          {
                              24 => OperatingSystem.IsMacOS() ? PixelFormat.Rgb : PixelFormat.BGR,
                              32 => OperatingSystem.IsMacOS() ? PixelFormat.Rgba : PixelFormat.BGRA,
                              _  => throw new ArgumentOutOfRangeException(nameof(texture), $"Invalid bits per pixel: {bitsPerPexel}")
                          };

        var data       = imgRep.GetData();
        var rowPadding = imgRep.RowPadding;

        var height = imgRep.Height;
        var width  = imgRep.Width;

        // bitsPerPexel / 8 gives 3 or 4 bytes per pixel.
        data = RemoveRowPadding(data, bitsPerPexel / 8, width, height, rowPadding);

        return new BitmapTextureSource()
               {
                   PixelFormat   = pixelFormat,
                   Bitmap        = data,
                   FilenameHint  = texture.FileName,
                   PixelHeight   = height,
                   PixelWidth    = width
               };
    }

    private byte[] RemoveRowPadding(byte[] data, int bytesPerPixel, int width, int height, int padding)
    {
        // With no padding the data is already packed, so the same array is returned without
        // copying.
        if (padding == 0)
        {
            return data;
        }

        // Example: width 5, 3 bytes per pixel and padding 1 give 15-byte output rows read from a
        // 16-byte source stride, so row 2 is copied from offset 32 to offset 30.
        int rowSizeWithoutPadding = bytesPerPixel * width;
        int rowSizeWithPadding    = rowSizeWithoutPadding + padding;
        var unpaddedData = new byte[rowSizeWithoutPadding * height];

        for (int row = 0; row < height; row++)
        {
            Array.Copy(data, rowSizeWithPadding * row, unpaddedData, rowSizeWithoutPadding * row, rowSizeWithoutPadding);
        }

        return unpaddedData;
    }
}
