using Eltador.Cad.ExportedWorld;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serialized form of <see cref="ExportedIesLight"/>.
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlType("SketchupIesLight")]
public class SerializedIesLight : SerializedLight
{
    /// <summary>
    /// Gets or sets the content of the IES file.
    /// </summary>
    public string IesData { get; set; }

    /// <summary>
    /// Gets or sets the name of the file the IES data was read from.
    /// </summary>
    public string OriginalIesFile { get; set; }

    /// <inheritdoc/>
    public override ExportedLight ConvertToExportedLight()
    {
        return new ExportedIesLight
               {
                   Intensity = Luminosity,
                   IesFileContent = IesData,
                   FilenameHint = OriginalIesFile
               };
    }
}
