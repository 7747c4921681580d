// Stand-in for GlmSharp's dvec2: a 2-component double vector.
namespace GlmSharp;

public struct dvec2
{
    public double x, y;

    public dvec2(double x, double y) { this.x = x; this.y = y; }
}
