using System.Xml.Serialization;
using Eltador.Cad.ExportedWorld;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serialized form of a light, stored as XML in the attributes of its definition. Lengths are in
/// inch because they are saved to the .skp file.
/// </summary>
[Serializable]
[XmlInclude(typeof(SerializedDiskLight))]
[XmlInclude(typeof(SerializedIesLight))]
[XmlInclude(typeof(SerializedLinearLight))]
[XmlInclude(typeof(SerializedPointLight))]
[XmlInclude(typeof(SerializedRectangularLight))]
[XmlInclude(typeof(SerializedSpotLight))]
public abstract class SerializedLight
{
    /// <summary>
    /// Gets or sets the luminous power or intensity, as the kind of light defines it.
    /// </summary>
    public double Luminosity { get; set; }

    public abstract ExportedLight ConvertToExportedLight();
}
