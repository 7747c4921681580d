// Stand-in for the renderer's CAD interface library: an exported sound source (distances in meters).
using Eltador.Cad.CustomObjects;

namespace Eltador.Cad.ExportedWorld;

public record ExportedSound : ExportedModelContent
{
    public double Volume { get; init; }
    public string SoundFilepath { get; init; }
    public double DistanceAtFullVolume { get; init; }
    public double DistanceAtZeroVolume { get; init; }
}
