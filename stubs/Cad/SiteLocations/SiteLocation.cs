// Stand-in for the renderer's CAD interface library: the site of a document (elevation in meters); no geo location: not georeferenced.
namespace Eltador.Cad.SiteLocations;

public class SiteLocation
{
    public GeoLocation? GeoLocation { get; init; }
    public double Elevation { get; init; }
}
