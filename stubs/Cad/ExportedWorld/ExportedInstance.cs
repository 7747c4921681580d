// Stand-in for the renderer's CAD interface library: an exported instance of a definition. Transformation: into the parent's space, renderer meters.
using GlmSharp;

namespace Eltador.Cad.ExportedWorld;

public record ExportedInstance
{
    public ExportId Id { get; init; }
    public ExportedDefinition Definition { get; init; }
    public dmat4 Transformation { get; init; } = dmat4.Identity;
    /// <summary>The material that faces without their own material inherit.</summary>
    public ExportId? Material { get; init; }
    public string? Layer { get; init; }
    public bool IsHidden { get; init; }
}
