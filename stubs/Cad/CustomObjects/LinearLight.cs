// Stand-in for the renderer's CAD interface library: a linear light (length in meters).
namespace Eltador.Cad.CustomObjects;

public record LinearLight : Light
{
    public double LuminousIntensity { get; init; }
    public double Length { get; init; }
}
