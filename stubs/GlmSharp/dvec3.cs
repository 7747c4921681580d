// Stand-in for GlmSharp's dvec3: a 3-component double vector.
namespace GlmSharp;

/// <summary>
/// Unlike GlmSharp's dvec3, this stub defines no == or != operator, so comparing vectors with ==
/// does not compile; Equals is the default field-by-field struct comparison.
/// </summary>
public struct dvec3
{
    public double x, y, z;

    public dvec3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }

    public dvec3(double v) : this(v, v, v) { }

    public double r => x;
    public double g => y;
    public double b => z;

    public double Length => Math.Sqrt(x * x + y * y + z * z);

    public dvec3 Normalized => this / Length;

    public static dvec3 Zero => new(0, 0, 0);
    public static dvec3 UnitX => new(1, 0, 0);
    public static dvec3 UnitY => new(0, 1, 0);
    public static dvec3 UnitZ => new(0, 0, 1);

    public static dvec3 Min(dvec3 a, dvec3 b) => new(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));

    public static dvec3 Max(dvec3 a, dvec3 b) => new(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

    public static double Dot(dvec3 a, dvec3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    public static dvec3 Cross(dvec3 a, dvec3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    public static dvec3 operator +(dvec3 a, dvec3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static dvec3 operator -(dvec3 a, dvec3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static dvec3 operator -(dvec3 v) => new(-v.x, -v.y, -v.z);
    public static dvec3 operator *(dvec3 v, double s) => new(v.x * s, v.y * s, v.z * s);
    public static dvec3 operator /(dvec3 v, double s) => new(v.x / s, v.y / s, v.z / s);

    public static explicit operator vec3(dvec3 v) => new((float)v.x, (float)v.y, (float)v.z);
}
