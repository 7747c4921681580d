// Stand-in for the renderer's CAD interface library: an exported face as triangles (points and normals in SketchUp's inches and axes, which the root instance's transformation converts; 3 indices a triangle).
using GlmSharp;

namespace Eltador.Cad.ExportedWorld;

public record ExportedFace
{
    public ExportId Id { get; init; }
    public vec3[] Points { get; init; } = [];
    public vec3[]? Normals { get; init; }
    public int[] TriangleIndices { get; init; } = [];
    public dvec2[]? TextureCoordinates { get; init; }
    public ExportId? FrontMaterial { get; init; }
    public ExportId? BackMaterial { get; init; }
    public string? Layer { get; init; }
    public bool IsHidden { get; init; }
}
