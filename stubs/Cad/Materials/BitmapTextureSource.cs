// Stand-in for the renderer's CAD interface library: a texture given as a bitmap in memory.
namespace Eltador.Cad.Materials;

public record BitmapTextureSource
{
    public PixelFormat PixelFormat { get; init; }
    public byte[] Bitmap { get; init; }
    public string FilenameHint { get; init; }
    public int PixelHeight { get; init; }
    public int PixelWidth { get; init; }
}
