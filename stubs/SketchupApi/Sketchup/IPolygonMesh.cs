// Stand-in for the SketchUp host API: a triangulated face (Ruby Geom::PolygonMesh).
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IPolygonMesh
{
    /// <summary>Inches.</summary>
    dvec3[] Points { get; }

    /// <summary>Unit normal per point (the front side's).</summary>
    dvec3[] Normals { get; }

    /// <summary>Three indices into Points per triangle, counter-clockwise seen from the front.</summary>
    int[] TriangleIndices { get; }

    /// <summary>Texture coordinates per point in texture repeats (1 = one texture width or height).</summary>
    dvec2[] FrontUVs { get; }

    dvec2[] BackUVs { get; }
}
