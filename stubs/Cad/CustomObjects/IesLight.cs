// Stand-in for the renderer's CAD interface library: a light shaped by an IES profile.
namespace Eltador.Cad.CustomObjects;

public record IesLight : Light
{
    public double LuminousIntensity { get; init; }
    public string IesFileContent { get; init; }
    public string? FilenameHint { get; init; }
}
