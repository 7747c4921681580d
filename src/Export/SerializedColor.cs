using Eltador.UnitConversion;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serialized color class that holds RGB color values.
/// </summary>
/// <remarks>
/// It exists because the actual Sketchup Color class contains way to many useless fields and is IDisposable irritating to use.
/// </remarks>
public readonly struct SerializedColor
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SerializedColor" /> struct.
    /// </summary>
    /// <param name="r">The r.</param>
    /// <param name="g">The g.</param>
    /// <param name="b">The b.</param>
    public SerializedColor(byte r, byte g, byte b)
    {
        // default(SerializedColor) is black (0, 0, 0), which ColorSerializer.ToColor returns for
        // unparsable input.
        R = r;
        G = g;
        B = b;
    }

    /// <summary>
    /// Gets the red component.
    /// </summary>
    public byte R { get; }

    /// <summary>
    /// Gets the green component.
    /// </summary>
    public byte G { get; }

    /// <summary>
    /// Gets the blue component.
    /// </summary>
    public byte B { get; }

    /// <summary>
    /// Converts this instance to a <see cref="dvec3"/> with RGB values between 0 and 1. Alpha values are not supported and must be handled separately.
    /// </summary>
    public dvec3 ToDvec3()
    {
        // Each channel is a plain division, e.g. 128 gives 128 / 255 ≈ 0.502.
        return new dvec3(R / 255.0, G / 255.0, B / 255.0);
    }

    /// <summary>
    /// Converts a given <see cref="dvec3"/> to a <see cref="SerializedColor"/>, clamping the RGB values between 0 and 1. Alpha values are not supported and must be handled separately.
    /// </summary>
    public static SerializedColor FromDvec3(dvec3 color)
    {
        // This direction goes through ColorUnitConverter while ToDvec3 divides by 255 directly.
        // Any clamping is left to the converter.
        return new SerializedColor(ColorUnitConverter.LinearDoubleToRgbByte(color.r),
                                   ColorUnitConverter.LinearDoubleToRgbByte(color.g),
                                   ColorUnitConverter.LinearDoubleToRgbByte(color.b));
    }
}
