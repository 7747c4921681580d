// Stand-in for the renderer's CAD interface library: the renderer's material data (colors and factors 0..1, texture size in meters).
using GlmSharp;

namespace Eltador.Cad.Materials;

public record Material
{
    public string Name { get; init; }
    public dvec3 Color { get; init; }
    public double Opacity { get; init; } = 1;
    public BitmapTextureSource? Texture { get; init; }
    public dvec2 TextureSize { get; init; }
    public MaterialKind Kind { get; init; }
    public double Reflectivity { get; init; }
    public double Glossiness { get; init; }
    public BumpMapKind BumpMapKind { get; init; }
    public double BumpMapStrength { get; init; }
    /// <summary>The bump map file; null: the material's own texture.</summary>
    public string? BumpMapPath { get; init; }
    public dvec3 EmissiveColor { get; init; }
}
