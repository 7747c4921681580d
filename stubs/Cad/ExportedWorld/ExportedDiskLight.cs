// Stand-in for the renderer's CAD interface library: an exported disk light (radius in meters).
namespace Eltador.Cad.ExportedWorld;

public record ExportedDiskLight : ExportedLight
{
    public double LightSourceRadius { get; init; }
}
