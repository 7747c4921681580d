// Stand-in for the renderer's CAD interface library: an exported light with an IES profile.
namespace Eltador.Cad.ExportedWorld;

public record ExportedIesLight : ExportedLight
{
    public string IesFileContent { get; init; }
    public string? FilenameHint { get; init; }
}
