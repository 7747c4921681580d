// Stand-in for the renderer's CAD interface library: a sound source (distances in meters).
namespace Eltador.Cad.CustomObjects;

public record Sound : CustomObject
{
    public double Volume { get; init; }
    public string SoundFilepath { get; init; }
    public double DistanceAtFullVolume { get; init; }
    public double DistanceAtZeroVolume { get; init; }
}
