// Stand-in for the renderer's CAD interface library: a spherical (point) light.
namespace Eltador.Cad.CustomObjects;

public record SphericalLight : Light
{
    public double LuminousIntensity { get; init; }
    public double LightSourceRadius { get; init; }
}
