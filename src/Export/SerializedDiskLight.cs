using System;
using Eltador.Cad.ExportedWorld;
using Eltador.UnitConversion;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serialized form of <see cref="ExportedDiskLight"/>.
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlType("SketchupDiskLight")]
public class SerializedDiskLight : SerializedLight
{
    /// <summary>
    /// Gets or sets the light source radius in inch.
    /// </summary>
    /// <remarks>
    /// Must be in inch because this field is serialized to a .skp file.
    /// </remarks>
    public double LightSourceRadius { get; set; }

    public SerializedDiskLight()
    {
        // The default radius of 0.3 m is stored in inch (about 11.81) because the field is saved
        // in inch.
        LightSourceRadius = LengthUnitConverter.MeterToInch(0.3);
    }

    /// <inheritdoc/>
    public override ExportedLight ConvertToExportedLight()
    {
        // The radius is converted back to metres for the exported light. Luminosity is passed
        // through unchanged.
        return new ExportedDiskLight()
               {
                   Intensity = Luminosity,
                   LightSourceRadius = LengthUnitConverter.InchToMeter(LightSourceRadius)
               };
    }
}
