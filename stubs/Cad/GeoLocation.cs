// Stand-in for the renderer's CAD interface library: a place on earth.
namespace Eltador.Cad;

/// <summary>Latitude and longitude in degrees.</summary>
public record GeoLocation
{
    public double Latitude { get; init; }
    public double Longitude { get; init; }
}
