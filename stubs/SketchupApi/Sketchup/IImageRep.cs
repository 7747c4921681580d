// Stand-in for the SketchUp host API: a texture's pixels (Ruby Sketchup::ImageRep): rows bottom-up as SketchUp gives them, BGRA outside macOS, RGBA on macOS.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IImageRep
{
    int BitsPerPixel { get; }

    int Width { get; }

    int Height { get; }

    /// <summary>Bytes added at the end of each row.</summary>
    int RowPadding { get; }

    byte[] GetData();
}
