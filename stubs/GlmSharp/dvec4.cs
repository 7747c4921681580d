// Stand-in for GlmSharp's dvec4: a 4-component double vector.
namespace GlmSharp;

public struct dvec4
{
    public double x, y, z, w;

    public dvec4(double x, double y, double z, double w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public dvec4(dvec3 xyz, double w) : this(xyz.x, xyz.y, xyz.z, w) { }

    public dvec3 xyz => new(x, y, z);

    public static dvec4 UnitX => new(1, 0, 0, 0);
    public static dvec4 UnitZ => new(0, 0, 1, 0);
    public static dvec4 UnitW => new(0, 0, 0, 1);
}
