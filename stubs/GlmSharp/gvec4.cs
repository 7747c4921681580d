// Stand-in for GlmSharp's gvec4<T>: a generic 4-component vector (used for RGBA byte colours).
namespace GlmSharp;

public struct gvec4<T>
{
    public T x, y, z, w;

    public gvec4(T x, T y, T z, T w) { this.x = x; this.y = y; this.z = z; this.w = w; }
}
