// Stand-in for the renderer's CAD interface library: a spot light (beam angle in radians).
namespace Eltador.Cad.CustomObjects;

public record SpotLight : Light
{
    public double LuminousIntensity { get; init; }
    public double BeamAngle { get; init; }
}
