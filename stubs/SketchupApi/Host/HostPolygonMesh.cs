// Stand-in for the SketchUp host: a face's triangulation with per-point normals and texture coordinates.
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostPolygonMesh : IPolygonMesh
{
    public HostPolygonMesh(dvec3[] points, dvec3[] normals, int[] triangleIndices, dvec2[] frontUVs, dvec2[] backUVs)
    {
        (Points, Normals, TriangleIndices, FrontUVs, BackUVs) = (points, normals, triangleIndices, frontUVs, backUVs);
    }

    public dvec3[] Points { get; }

    public dvec3[] Normals { get; }

    public int[] TriangleIndices { get; }

    public dvec2[] FrontUVs { get; }

    public dvec2[] BackUVs { get; }
}
