// Stand-in for the renderer's CAD interface library: an exported spot light (beam angle in radians).
namespace Eltador.Cad.ExportedWorld;

public record ExportedSpotLight : ExportedLight
{
    public double BeamAngle { get; init; }
}
