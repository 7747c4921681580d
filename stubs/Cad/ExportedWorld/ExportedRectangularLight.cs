// Stand-in for the renderer's CAD interface library: an exported rectangular light (sizes in meters).
namespace Eltador.Cad.ExportedWorld;

public record ExportedRectangularLight : ExportedLight
{
    public double Length { get; init; }
    public double Width { get; init; }
}
