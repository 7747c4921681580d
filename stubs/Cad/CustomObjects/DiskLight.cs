// Stand-in for the renderer's CAD interface library: a disk area light (radius in meters).
namespace Eltador.Cad.CustomObjects;

public record DiskLight : Light
{
    public double LuminousPower { get; init; }
    public double LightSourceRadius { get; init; }
}
