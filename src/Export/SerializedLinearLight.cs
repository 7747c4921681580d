using Eltador.Cad.ExportedWorld;
using Eltador.UnitConversion;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serialized form of <see cref="ExportedLinearLight"/>.
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlType("SketchupLinearLight")]
public class SerializedLinearLight : SerializedLight
{
    /// <summary>
    /// Gets or sets the length in inch.
    /// </summary>
    public double Length { get; set; }

    /// <inheritdoc/>
    public override ExportedLight ConvertToExportedLight()
    {
        return new ExportedLinearLight
               {
                   Intensity = Luminosity,
                   Length = LengthUnitConverter.InchToMeter(Length)
               };
    }
}
