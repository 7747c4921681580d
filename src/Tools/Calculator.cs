using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools;

public static class Calculator
{
    public static double DegreeToRadian(double degrees)
    {
        return degrees * Math.PI / 180.0;
    }

    /// <summary>
    /// A rigid transformation placed at <paramref name="center"/> whose local Z points along
    /// <paramref name="up"/>; the twist about that axis is arbitrary but fixed for a direction.
    /// </summary>
    public static dmat4 ArbitraryTransformationFromCenterUp(dvec3 center, dvec3 up)
    {
        var z = up.Normalized;
        // Any axis that is not parallel to z gives a perpendicular x.
        var reference = Math.Abs(z.x) < 0.9 ? dvec3.UnitX : dvec3.UnitY;
        var x = dvec3.Cross(reference, z).Normalized;
        var y = dvec3.Cross(z, x);
        return new dmat4(x.x, x.y, x.z, 0,
            y.x, y.y, y.z, 0,
            z.x, z.y, z.z, 0,
            center.x, center.y, center.z, 1);
    }
}
