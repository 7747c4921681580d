using Eltador.Cad.ExportedWorld;
using Eltador.UnitConversion;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serialized form of <see cref="ExportedRectangularLight"/>.
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlType("SketchupRectangularLight")]
public class SerializedRectangularLight : SerializedLight
{
    /// <summary>
    /// Gets or sets the length (local Y) in inch.
    /// </summary>
    public double Length { get; set; }

    /// <summary>
    /// Gets or sets the width (local X) in inch.
    /// </summary>
    public double Width { get; set; }

    /// <inheritdoc/>
    public override ExportedLight ConvertToExportedLight()
    {
        return new ExportedRectangularLight
               {
                   Intensity = Luminosity,
                   Length = LengthUnitConverter.InchToMeter(Length),
                   Width = LengthUnitConverter.InchToMeter(Width)
               };
    }
}
