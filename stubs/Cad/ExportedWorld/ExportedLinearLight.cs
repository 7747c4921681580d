// Stand-in for the renderer's CAD interface library: an exported linear light (length in meters).
namespace Eltador.Cad.ExportedWorld;

public record ExportedLinearLight : ExportedLight
{
    public double Length { get; init; }
}
