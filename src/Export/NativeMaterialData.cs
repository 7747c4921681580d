using Eltador.Cad.Materials;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Class that holds information from sketchup material objects.
/// </summary>
public class NativeMaterialData
{
    /// <summary>
    /// The properties are init-only, so they are fixed once the object initializer completes.
    /// </summary>
    public string Name { get; init; }
    public SerializedColor Color { get; init; }
    public BitmapTextureSource TextureSource { get; init; }
    public dvec2 TextureSize { get; init; }
    public double Opacity { get; init; }
}
