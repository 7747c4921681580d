// Stand-in for the maker's unit conversion: colours.
namespace Eltador.UnitConversion;

public static class ColorUnitConverter
{
    /// <summary>Maps a channel value in [0, 1] (clamped) to 0..255.</summary>
    public static byte LinearDoubleToRgbByte(double value) => (byte)Math.Round(Math.Clamp(value, 0, 1) * 255);
}
