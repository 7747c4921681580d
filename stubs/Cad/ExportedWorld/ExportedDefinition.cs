// Stand-in for the renderer's CAD interface library: an exported definition: faces, sub-instances and optional custom object content.
using Eltador.Cad.CustomObjects;

namespace Eltador.Cad.ExportedWorld;

public record ExportedDefinition
{
    public ExportId Id { get; init; }
    public string? Name { get; init; }
    public ExportedFace[] Faces { get; init; } = [];
    public ExportedInstance[] SubInstances { get; init; } = [];
    public ExportedModelContent? Content { get; init; }
}
