using GlmSharp;

namespace Eltador.Sketchup.Plugin.CustomObjects;

/// <summary>
/// Indexed triangle list: every three indices into <see cref="Vertices"/> form one triangle.
/// </summary>
public class CombinedVertexIndexBuffer
{
    public dvec3[] Vertices { get; set; }

    public int[] Indices { get; set; }

    /// <summary>
    /// Expands the indexed triangles into a flat list of three vertices per triangle.
    /// </summary>
    public IEnumerable<dvec3> ToVertexBuffer()
    {
        return Indices.Select(i => Vertices[i]);
    }
}
