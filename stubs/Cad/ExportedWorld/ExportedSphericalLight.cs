// Stand-in for the renderer's CAD interface library: an exported spherical light (radius in meters).
namespace Eltador.Cad.ExportedWorld;

public record ExportedSphericalLight : ExportedLight
{
    public double LightSourceRadius { get; init; }
}
