using System;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serializes and deserializes a <see cref="SerializedColor" /> to and from a HTML style hex color code string.
/// </summary>
public static class ColorSerializer
{
    /// <summary>
    /// Serializes the given color to its HTML representation.
    /// </summary>
    /// <param name="color">The color to serialize.</param>
    /// <returns>The HTML hex color code.</returns>
    public static string FromColor(SerializedColor color)
    {
        // Only RGB is written, always as 7 characters, e.g. (255, 128, 0) gives "#FF8000".
        return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
    }

    /// <summary>
    /// Deserializes a color from a string.
    /// </summary>
    /// <param name="value">The HTML color string.</param>
    /// <returns>The color or the default color if the string were not a valid HTML color.</returns>
    public static SerializedColor ToColor(string value)
    {
        try
        {
            if (value.Length == 7 && value[0] == '#')
            {
                return new SerializedColor(ParseHexByte(value, 1), ParseHexByte(value, 3), ParseHexByte(value, 5));
            }

            // In the 9-character form the first two hex digits are skipped, e.g. "#80FF8000" gives
            // (255, 128, 0).
            if (value.Length == 9 && value[0] == '#')
            {
                return new SerializedColor(ParseHexByte(value, 3), ParseHexByte(value, 5), ParseHexByte(value, 7));
            }

            return default;
        }
        catch
        {
            // A null string or a bad hex digit also ends here, so callers get black (0, 0, 0)
            // instead of an exception.
            return default;
        }
    }

    private static int ParseHexChar(char c) => c switch
    {
        >= '0' and <= '9' => c - '0',
        >= 'a' and <= 'f' => c - 'a' + 10,
        >= 'A' and <= 'F' => c - 'A' + 10,
        _ => throw new FormatException("Invalid hex character color")
    };

    private static byte ParseHexByte(string str, int offset)
    {
        // Two hex digits form one byte, e.g. "8F" gives 8 * 16 + 15 = 143.
        return (byte)(ParseHexChar(str[offset]) * 16 + ParseHexChar(str[offset + 1]));
    }
}
