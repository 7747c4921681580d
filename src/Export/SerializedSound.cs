using Eltador.Cad.ExportedWorld;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serialized form of <see cref="ExportedSound"/>, stored as XML in the attributes of its
/// definition. Distances are in meters.
/// </summary>
[Serializable]
[System.Xml.Serialization.XmlType("SketchupSound")]
public class SerializedSound
{
    public double Volume { get; set; }

    public string SoundFile { get; set; }

    public double DistanceAtFullVolume { get; set; }

    public double DistanceAtZeroVolume { get; set; }

    public ExportedSound ConvertToExportedSound()
    {
        return new ExportedSound
               {
                   Volume = Volume,
                   SoundFilepath = SoundFile,
                   DistanceAtFullVolume = DistanceAtFullVolume,
                   DistanceAtZeroVolume = DistanceAtZeroVolume
               };
    }
}
