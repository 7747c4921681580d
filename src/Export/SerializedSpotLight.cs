using Eltador.Cad.ExportedWorld;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serialized form of <see cref="ExportedSpotLight"/>.
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlType("SketchupSpotLight")]
public class SerializedSpotLight : SerializedLight
{
    /// <summary>
    /// Gets or sets the full beam angle in radians.
    /// </summary>
    public double BeamAngle { get; set; }

    /// <inheritdoc/>
    public override ExportedLight ConvertToExportedLight()
    {
        return new ExportedSpotLight
               {
                   Intensity = Luminosity,
                   BeamAngle = BeamAngle
               };
    }
}
