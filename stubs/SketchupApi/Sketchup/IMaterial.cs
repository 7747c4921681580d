// Stand-in for the SketchUp host API: a material (Ruby Sketchup::Material).
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IMaterial : IEntity
{
    /// <summary>The model that holds the material, null for a library material.</summary>
    new IModel? Model { get; }

    string Name { get; }

    string DisplayName { get; }

    MaterialType MaterialType { get; }

    /// <summary>RGB, 0..1.</summary>
    dvec3 Color { get; set; }

    /// <summary>Opacity, 0..1.</summary>
    double Alpha { get; set; }

    /// <summary>The texture; null for a material without one.</summary>
    ITexture? Texture { get; }

    /// <summary>Gives the material a new texture from pixels (BGR or BGRA rows without padding, 24 or 32 bits per pixel).</summary>
    void SetTexture(string fileName, int width, int height, int bitsPerPixel, byte[] data);

    void ClearTexture();
}
