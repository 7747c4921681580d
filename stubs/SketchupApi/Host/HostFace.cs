// Stand-in for the SketchUp host: a face: its outer loop (inches), front and back material, optional texture coordinates per vertex.
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostFace : HostDrawingElement, IFace
{
    public HostFace(HostModel model, dvec3[] vertices, dvec2[]? uvs = null) : base(model)
    {
        Vertices = vertices;
        UVs = uvs;
    }

    /// <summary>The outer loop in the coordinates of the face's entities.</summary>
    public dvec3[] Vertices { get; }

    /// <summary>Newell's normal of the outer loop, unit length.</summary>
    public dvec3 Normal
    {
        get
        {
            var normal = dvec3.Zero;
            for (var i = 0; i < Vertices.Length; i++)
                normal += dvec3.Cross(Vertices[i], Vertices[(i + 1) % Vertices.Length]);
            return normal.Length > 0 ? normal / normal.Length : dvec3.UnitZ;
        }
    }

    public HostMaterial? BackMaterial { get; private set; }

    IMaterial? IFace.BackMaterial => BackMaterial;

    /// <summary>Front texture coordinates per vertex in texture repeats, from the model file; null: projected on the face's plane.</summary>
    public dvec2[]? UVs { get; }

    public override Tuple<dvec3, dvec3> Bounds => BoxOf(Vertices);

    internal void LoadBackMaterial(HostMaterial? material) => BackMaterial = material;

    /// <summary>Ear clipping of the outer loop; points in model coordinates when the face is in the open group or instance.</summary>
    public IPolygonMesh Mesh()
    {
        var normal = Normal;
        var context = Model.ContextTransform(Container);
        var points = Vertices.Select(p => (context * new dvec4(p, 1)).xyz).ToArray();
        var worldNormal = (context * new dvec4(normal, 0)).xyz;
        return new HostPolygonMesh(points, points.Select(_ => worldNormal / worldNormal.Length).ToArray(), Triangulate(normal),
            UVs ?? Project(normal, Material), UVs ?? Project(normal, BackMaterial));
    }

    private int[] Triangulate(dvec3 normal)
    {
        var remaining = Enumerable.Range(0, Vertices.Length).ToList();
        var triangles = new List<int>();
        while (remaining.Count > 3)
        {
            var ear = Enumerable.Range(0, remaining.Count).FirstOrDefault(i => IsEar(remaining, i, normal), -1);
            if (ear < 0)
                break;
            triangles.AddRange([remaining[(ear + remaining.Count - 1) % remaining.Count], remaining[ear], remaining[(ear + 1) % remaining.Count]]);
            remaining.RemoveAt(ear);
        }

        // Three points left, or a degenerate rest: a fan.
        for (var i = 1; i + 1 < remaining.Count; i++)
            triangles.AddRange([remaining[0], remaining[i], remaining[i + 1]]);
        return triangles.ToArray();
    }

    private bool IsEar(List<int> loop, int i, dvec3 normal)
    {
        var a = Vertices[loop[(i + loop.Count - 1) % loop.Count]];
        var b = Vertices[loop[i]];
        var c = Vertices[loop[(i + 1) % loop.Count]];
        if (dvec3.Dot(dvec3.Cross(b - a, c - b), normal) <= 1e-12)
            return false;
        return loop.Select(j => Vertices[j]).All(p => Equals(p, a) || Equals(p, b) || Equals(p, c) || !Inside(p, a, b, c, normal));
    }

    private static bool Inside(dvec3 p, dvec3 a, dvec3 b, dvec3 c, dvec3 normal) =>
        dvec3.Dot(dvec3.Cross(b - a, p - a), normal) >= 0 && dvec3.Dot(dvec3.Cross(c - b, p - b), normal) >= 0 && dvec3.Dot(dvec3.Cross(a - c, p - c), normal) >= 0;

    /// <summary>Texture coordinates projected on the face's plane (u horizontal), in repeats of the material's texture.</summary>
    private dvec2[] Project(dvec3 normal, HostMaterial? material)
    {
        var u = Math.Abs(normal.z) > 0.999 ? dvec3.UnitX : dvec3.Cross(dvec3.UnitZ, normal);
        u /= u.Length;
        var v = dvec3.Cross(normal, u);
        var (width, height) = material?.Texture is { } texture ? (texture.Width, texture.Height) : (1.0, 1.0);
        return Vertices.Select(p => new dvec2(dvec3.Dot(p, u) / width, dvec3.Dot(p, v) / height)).ToArray();
    }
}
