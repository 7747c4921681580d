using Eltador.Cad.ExportedWorld;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serialized form of <see cref="ExportedSphericalLight"/>.
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlType("SketchupPointLight")]
public class SerializedPointLight : SerializedLight
{
    /// <summary>
    /// Gets or sets the light source radius. Unlike the other sizes it is stored as given, without
    /// conversion to inch.
    /// </summary>
    public double LightSourceRadius { get; set; }

    /// <inheritdoc/>
    public override ExportedLight ConvertToExportedLight()
    {
        return new ExportedSphericalLight
               {
                   Intensity = Luminosity,
                   LightSourceRadius = LightSourceRadius
               };
    }
}
