// Stand-in for the maker's extension methods: matrices.
using GlmSharp;

namespace Eltador.ExtensionMethods;

public static class MatrixExtensions
{
    /// <summary>True when the transformation flips handedness (negative determinant of the upper-left 3x3).</summary>
    public static bool IsMirrored(this dmat4 m)
    {
        var determinant = m.m00 * (m.m11 * m.m22 - m.m21 * m.m12)
                          - m.m10 * (m.m01 * m.m22 - m.m21 * m.m02)
                          + m.m20 * (m.m01 * m.m12 - m.m11 * m.m02);
        return determinant < 0;
    }
}
