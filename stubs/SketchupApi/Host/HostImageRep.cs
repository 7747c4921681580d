// Stand-in for the SketchUp host: a texture's image rep: 32 bits per pixel, BGRA (RGBA on macOS) as SketchUp hands them out, no row padding.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostImageRep : IImageRep
{
    private readonly HostTexture _texture;

    public HostImageRep(HostTexture texture) => _texture = texture;

    public int BitsPerPixel => 32;

    public int Width => _texture.ImageWidth;

    public int Height => _texture.ImageHeight;

    /// <summary>Rows are 4-byte aligned; with 4 bytes a pixel there is never padding.</summary>
    public int RowPadding => (4 - Width * BitsPerPixel / 8 % 4) % 4;

    public byte[] GetData()
    {
        var data = (byte[])_texture.Rgba.Clone();
        if (!OperatingSystem.IsMacOS())
            for (var i = 0; i < data.Length; i += 4)
                (data[i], data[i + 2]) = (data[i + 2], data[i]);
        return data;
    }
}
