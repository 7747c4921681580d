using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools.ToolActions;

/// <summary>
/// Turns an object about a local axis through its center by dragging a handle at a local offset.
/// The axis is local Z, or local X for a handle on the Z axis.
/// </summary>
public class RotationAction : ToolAction
{
    private readonly Func<dmat4> _getTransformation;
    private readonly Func<dvec3> _getLocalHandleOffset;
    private readonly Func<double> _getAngle;
    private readonly Action<double> _setAngle;
    private dvec3 _center;
    private dvec3 _axis;
    private dvec3 _startHandle;
    private double _startAngle;

    public RotationAction(Func<dmat4> getTransformation, Func<dvec3> getLocalHandleOffset, Func<double> getAngle, Action<double> setAngle)
    {
        _getTransformation = getTransformation;
        _getLocalHandleOffset = getLocalHandleOffset;
        _getAngle = getAngle;
        _setAngle = setAngle;
    }

    public override dvec3? HandlePosition => (_getTransformation() * new dvec4(_getLocalHandleOffset(), 1)).xyz;

    protected override void BeginDrag(int x, int y, IView view)
    {
        var transformation = _getTransformation();
        var offset = _getLocalHandleOffset();
        var localAxis = Math.Abs(offset.z) > Math.Max(Math.Abs(offset.x), Math.Abs(offset.y)) ? dvec3.UnitX : dvec3.UnitZ;
        _center = transformation.Column3.xyz;
        _axis = (transformation * new dvec4(localAxis, 0)).xyz.Normalized;
        _startHandle = (transformation * new dvec4(offset, 0)).xyz;
        _startAngle = _getAngle();
    }

    protected override void Drag(int x, int y, IView view)
    {
        if (IntersectPlane(view, x, y, _center, _axis) is not { } point)
            return;

        // The signed angle from the handle at the start to the mouse, right-handed about the axis.
        var v = point - _center;
        double angle = Math.Atan2(dvec3.Dot(dvec3.Cross(_startHandle, v), _axis), dvec3.Dot(_startHandle, v));
        _setAngle(_startAngle + angle);
    }
}
