using GlmSharp;

namespace Eltador.Sketchup.Plugin.CustomObjects;

/// <summary>
/// Builds the proxy shapes that stand for lights in the model. Sizes are in inch; cones open along
/// local +Z from their apex at the origin.
/// </summary>
public static class LightProxyGenerator
{
    private const double MinConeLength = 6;
    private const int SphereRings = 8;
    private const int SphereSegments = 16;

    /// <summary>
    /// The proxy length grows with the logarithm of the intensity: 1000 cd gives 18 in, and 10 cd
    /// or less the minimum of 6 in.
    /// </summary>
    public static double CalculateLengthFromIntensity(double luminousIntensity)
    {
        return Math.Max(Math.Log10(luminousIntensity) * 6, MinConeLength);
    }

    /// <summary>
    /// The radius at <paramref name="length"/> of a cone with the full <paramref name="beamAngle"/> in radians.
    /// </summary>
    public static double CalculateConeRadius(double length, double beamAngle)
    {
        return length * Math.Tan(beamAngle / 2);
    }

    /// <summary>
    /// The open mantle of a cone (no base, so a ray along the axis passes through it).
    /// </summary>
    public static CombinedVertexIndexBuffer CreateCone(double length, double radius, int segments)
    {
        var vertices = new List<dvec3> { dvec3.Zero };
        vertices.AddRange(Circle(radius, length, segments));
        var indices = new List<int>();
        for (int i = 0; i < segments; i++)
            indices.AddRange(new[] { 0, 1 + i, 1 + (i + 1) % segments });

        return new CombinedVertexIndexBuffer { Vertices = vertices.ToArray(), Indices = indices.ToArray() };
    }

    /// <summary>
    /// A cone cut into <paramref name="segments"/> separate wedges, each half as wide as its share
    /// of the circle.
    /// </summary>
    public static CombinedVertexIndexBuffer CreateConeSegments(double length, double radius, int segments)
    {
        var vertices = new List<dvec3> { dvec3.Zero };
        var indices = new List<int>();
        var rim = Circle(radius, length, segments * 2);
        for (int i = 0; i < segments; i++)
        {
            indices.AddRange(new[] { 0, vertices.Count, vertices.Count + 1 });
            vertices.Add(rim[2 * i]);
            vertices.Add(rim[2 * i + 1]);
        }

        return new CombinedVertexIndexBuffer { Vertices = vertices.ToArray(), Indices = indices.ToArray() };
    }

    /// <summary>
    /// A flat disk in the local XY plane around the origin.
    /// </summary>
    public static CombinedVertexIndexBuffer CreateDisk(double radius, int segments)
    {
        var vertices = new List<dvec3> { dvec3.Zero };
        vertices.AddRange(Circle(radius, 0, segments));
        var indices = new List<int>();
        for (int i = 0; i < segments; i++)
            indices.AddRange(new[] { 0, 1 + i, 1 + (i + 1) % segments });

        return new CombinedVertexIndexBuffer { Vertices = vertices.ToArray(), Indices = indices.ToArray() };
    }

    /// <summary>
    /// A closed cylinder along local Y, centred on the origin.
    /// </summary>
    public static CombinedVertexIndexBuffer CreateCylinder(double length, double radius, int segments)
    {
        var vertices = new List<dvec3>();
        var indices = new List<int>();
        var half = length / 2;
        foreach (var p in Circle(radius, 0, segments))
        {
            // The circle lies in XY; its Y becomes Z so that the axis runs along Y.
            vertices.Add(new dvec3(p.x, -half, p.y));
            vertices.Add(new dvec3(p.x, half, p.y));
        }

        int bottomCenter = vertices.Count;
        vertices.Add(new dvec3(0, -half, 0));
        vertices.Add(new dvec3(0, half, 0));
        for (int i = 0; i < segments; i++)
        {
            int a = 2 * i, b = 2 * ((i + 1) % segments);
            indices.AddRange(new[] { a, b, b + 1, a, b + 1, a + 1 });
            indices.AddRange(new[] { bottomCenter, b, a, bottomCenter + 1, a + 1, b + 1 });
        }

        return new CombinedVertexIndexBuffer { Vertices = vertices.ToArray(), Indices = indices.ToArray() };
    }

    /// <summary>
    /// A sphere around the origin made of rings of latitude.
    /// </summary>
    public static CombinedVertexIndexBuffer CreateSphere(double radius)
    {
        var vertices = new List<dvec3>();
        var indices = new List<int>();
        for (int ring = 0; ring <= SphereRings; ring++)
        {
            double polar = Math.PI * ring / SphereRings;
            foreach (var p in Circle(radius * Math.Sin(polar), -radius * Math.Cos(polar), SphereSegments))
                vertices.Add(p);
        }

        for (int ring = 0; ring < SphereRings; ring++)
        {
            for (int i = 0; i < SphereSegments; i++)
            {
                int a = ring * SphereSegments + i;
                int b = ring * SphereSegments + (i + 1) % SphereSegments;
                int c = a + SphereSegments, d = b + SphereSegments;
                // The first and last rings have radius 0, so one triangle of each quad there is degenerate and left out.
                if (ring > 0)
                    indices.AddRange(new[] { a, b, d });
                if (ring < SphereRings - 1)
                    indices.AddRange(new[] { a, d, c });
            }
        }

        return new CombinedVertexIndexBuffer { Vertices = vertices.ToArray(), Indices = indices.ToArray() };
    }

    private static dvec3[] Circle(double radius, double z, int segments)
    {
        var points = new dvec3[segments];
        for (int i = 0; i < segments; i++)
        {
            double angle = 2 * Math.PI * i / segments;
            points[i] = new dvec3(radius * Math.Cos(angle), radius * Math.Sin(angle), z);
        }

        return points;
    }
}
