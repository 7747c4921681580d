// Stand-in for the renderer's CAD interface library: a rectangular area light (sizes in meters).
namespace Eltador.Cad.CustomObjects;

public record RectangularLight : Light
{
    public double LuminousPower { get; init; }
    public double Length { get; init; }
    public double Width { get; init; }
}
