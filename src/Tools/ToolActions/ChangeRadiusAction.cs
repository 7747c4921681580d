using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools.ToolActions;

/// <summary>
/// Changes the radius of a circle around a center by dragging a handle on it in the circle's plane.
/// Circles with opposite normals put their handles on opposite sides.
/// </summary>
public class ChangeRadiusAction : ToolAction
{
    private readonly Func<double> _getRadius;
    private readonly Action<double> _setRadius;
    private readonly Func<dvec3> _getCenter;
    private readonly Func<dvec3> _getNormal;

    public ChangeRadiusAction(Func<double> getRadius, Action<double> setRadius, Func<dvec3> getCenter, Func<dvec3> getNormal)
    {
        _getRadius = getRadius;
        _setRadius = setRadius;
        _getCenter = getCenter;
        _getNormal = getNormal;
    }

    public override dvec3? HandlePosition
    {
        get
        {
            var normal = _getNormal().Normalized;
            var reference = Math.Abs(normal.x) < 0.9 ? dvec3.UnitX : dvec3.UnitY;
            return _getCenter() + dvec3.Cross(normal, reference).Normalized * _getRadius();
        }
    }

    protected override void Drag(int x, int y, IView view)
    {
        var center = _getCenter();
        if (IntersectPlane(view, x, y, center, _getNormal().Normalized) is { } point)
            _setRadius((point - center).Length);
    }
}
