// Stand-in for the SketchUp host API: a material's texture (Ruby Sketchup::Texture).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ITexture : IEntity
{
    string FileName { get; }

    /// <summary>The size one image repeat covers on a face, inches.</summary>
    double Width { get; set; }

    double Height { get; set; }

    /// <summary>The pixels; colorize applies the material's color adjustment (none here).</summary>
    IImageRep ImageRep(bool colorize);
}
