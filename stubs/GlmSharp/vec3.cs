// Stand-in for GlmSharp's vec3: a 3-component float vector.
namespace GlmSharp;

public struct vec3
{
    public float x, y, z;

    public vec3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static implicit operator dvec3(vec3 v) => new(v.x, v.y, v.z);
}
