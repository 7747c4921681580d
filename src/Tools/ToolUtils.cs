using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools;

/// <summary>
/// Colors and local shapes (in inch) that the tools draw. Light shapes open along local +Z.
/// </summary>
public static class ToolUtils
{
    /// <summary>
    /// The distance of a light's target when nothing lies in its direction.
    /// </summary>
    private const double DefaultTargetDistance = 100;

    private const int FrustumSegments = 32;

    public static gvec4<byte> HighlightColor => new(255, 200, 0, 80);

    public static gvec4<byte> HighlightEdgeColor => new(255, 140, 0, 255);

    /// <summary>
    /// The apex at the origin, then the closed rim at z = <paramref name="length"/>.
    /// </summary>
    public static dvec3[] CreateConeTriangleFan(double length, double radius, int segments)
    {
        return new[] { dvec3.Zero }.Concat(Circle(radius, length, segments)).ToArray();
    }

    /// <summary>
    /// The mantle of a frustum from a disk of <paramref name="radius"/> at z = 0 that widens by 45°
    /// up to z = <paramref name="height"/>.
    /// </summary>
    public static dvec3[] CreateConicalFrustumTriangles(double height, double radius)
    {
        var bottom = Circle(radius, 0, FrustumSegments);
        var top = Circle(radius + height, height, FrustumSegments);
        return Mantle(bottom, top);
    }

    /// <summary>
    /// The four sides of a frustum from a <paramref name="width"/> (X) by <paramref name="length"/>
    /// (Y) rectangle at z = 0 that widens by 45° up to z = <paramref name="distance"/>.
    /// </summary>
    public static dvec3[] CreateFrustumTriangles(double width, double length, double distance)
    {
        var bottom = Rectangle(width / 2, length / 2, 0);
        var top = Rectangle(width / 2 + distance, length / 2 + distance, distance);
        return Mantle(bottom, top);
    }

    /// <summary>
    /// One polyline along all twelve edges of the frustum of <see cref="CreateFrustumTriangles"/>.
    /// </summary>
    public static IEnumerable<dvec3> CreateFrustumPolyLine(double width, double length, double distance)
    {
        var b = Rectangle(width / 2, length / 2, 0);
        var t = Rectangle(width / 2 + distance, length / 2 + distance, distance);
        return new[] { b[0], b[1], b[2], b[3], b[0], t[0], t[1], b[1], t[1], t[2], b[2], t[2], t[3], b[3], t[3], t[0] };
    }

    /// <summary>
    /// A triangle fan of a disk in the XY plane: the center, then the closed rim.
    /// </summary>
    public static IEnumerable<dvec3> CreateDiskFan(double radius, int segments)
    {
        return new[] { dvec3.Zero }.Concat(Circle(radius, 0, segments));
    }

    /// <summary>
    /// The triangles of a ring in the XY plane between the two radii.
    /// </summary>
    public static IEnumerable<dvec3> CreateOuterDisk(double innerRadius, double outerRadius, int segments)
    {
        return Mantle(Circle(innerRadius, 0, segments), Circle(outerRadius, 0, segments));
    }

    /// <summary>
    /// The angle in radians between two directions.
    /// </summary>
    public static double GetAngleBetween(dvec3 a, dvec3 b)
    {
        return Math.Acos(Math.Clamp(dvec3.Dot(a.Normalized, b.Normalized), -1, 1));
    }

    /// <summary>
    /// The first face that a ray from <paramref name="center"/> along <paramref name="direction"/>
    /// hits, or a point at a default distance when it hits nothing.
    /// </summary>
    public static dvec3? GetTargetFromDirection(IModel model, dvec3 center, dvec3 direction)
    {
        var unit = direction.Normalized;
        // Starting a little ahead of the center keeps the ray off the apex of the light's own proxy.
        return model.RayTest(center + unit * 0.01, unit) ?? center + unit * DefaultTargetDistance;
    }

    /// <summary>
    /// A closed circle in the plane z: its first point repeats at the end.
    /// </summary>
    private static dvec3[] Circle(double radius, double z, int segments)
    {
        return Enumerable.Range(0, segments + 1)
            .Select(i => 2 * Math.PI * i / segments)
            .Select(a => new dvec3(radius * Math.Cos(a), radius * Math.Sin(a), z))
            .ToArray();
    }

    private static dvec3[] Rectangle(double halfWidth, double halfLength, double z)
    {
        return new[]
        {
            new dvec3(-halfWidth, -halfLength, z),
            new dvec3(halfWidth, -halfLength, z),
            new dvec3(halfWidth, halfLength, z),
            new dvec3(-halfWidth, halfLength, z),
            new dvec3(-halfWidth, -halfLength, z),
        };
    }

    /// <summary>
    /// Two triangles for each pair of neighbouring points of two outlines.
    /// </summary>
    private static dvec3[] Mantle(dvec3[] bottom, dvec3[] top)
    {
        var triangles = new List<dvec3>();
        for (int i = 0; i + 1 < bottom.Length; i++)
            triangles.AddRange(new[] { bottom[i], bottom[i + 1], top[i + 1], bottom[i], top[i + 1], top[i] });

        return triangles.ToArray();
    }
}
