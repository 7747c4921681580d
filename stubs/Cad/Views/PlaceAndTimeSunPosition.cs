// Stand-in for the renderer's CAD interface library: the sun given by place and local clock time (north angle in degrees).
namespace Eltador.Cad.Views;

public record PlaceAndTimeSunPosition : SunPosition
{
    public GeoLocation Location { get; init; }
    public DateTime Time { get; init; }
    public double NorthAngle { get; init; }
}
