// Stand-in for GlmSharp's ivec2: a 2-component int vector with value equality.
namespace GlmSharp;

public struct ivec2
{
    public int x, y;

    public ivec2(int x, int y) { this.x = x; this.y = y; }

    public bool Equals(ivec2 other) => x == other.x && y == other.y;
    public override bool Equals(object? obj) => obj is ivec2 other && Equals(other);
    public override int GetHashCode() => HashCode.Combine(x, y);

    public static bool operator ==(ivec2 a, ivec2 b) => a.Equals(b);
    public static bool operator !=(ivec2 a, ivec2 b) => !a.Equals(b);
}
