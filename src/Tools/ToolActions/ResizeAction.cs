using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools.ToolActions;

/// <summary>
/// Resizes an object along one local axis about its opposite edge: the handle sits at the positive
/// end, the negative end stays in place and the center moves by half the change.
/// </summary>
public class ResizeAction : ToolAction
{
    private readonly Func<dmat4> _getTransformation;
    private readonly Func<double> _getSize;
    private readonly dvec3 _localAxis;
    private readonly double _minSize;
    private readonly double _maxSize;
    private readonly Action<dmat4, double> _setTransformationAndSize;
    private dmat4 _startTransformation;
    private double _startSize;

    public ResizeAction(Func<dmat4> getTransformation, Func<double> getSize, dvec3 localAxis, double minSize, double maxSize, Action<dmat4, double> setTransformationAndSize)
    {
        _getTransformation = getTransformation;
        _getSize = getSize;
        _localAxis = localAxis;
        _minSize = minSize;
        _maxSize = maxSize;
        _setTransformationAndSize = setTransformationAndSize;
    }

    public override dvec3? HandlePosition => (_getTransformation() * new dvec4(_localAxis * (_getSize() / 2), 1)).xyz;

    protected override void BeginDrag(int x, int y, IView view)
    {
        _startTransformation = _getTransformation();
        _startSize = _getSize();
    }

    protected override void Drag(int x, int y, IView view)
    {
        var axis = (_startTransformation * new dvec4(_localAxis, 0)).xyz.Normalized;
        var fixedEnd = (_startTransformation * new dvec4(_localAxis * (-_startSize / 2), 1)).xyz;

        // The point of the axis closest to the ray under the mouse gives the new size.
        var (origin, direction) = view.PickRay(x, y);
        var w = origin - fixedEnd;
        double b = dvec3.Dot(direction, axis);
        double denominator = dvec3.Dot(direction, direction) - b * b;
        if (Math.Abs(denominator) < 1e-9)
            return;

        double t = (dvec3.Dot(direction, direction) * dvec3.Dot(axis, w) - b * dvec3.Dot(direction, w)) / denominator;
        double size = Math.Clamp(t, _minSize, _maxSize);
        var transformation = _startTransformation * dmat4.Translate(_localAxis * ((size - _startSize) / 2));
        _setTransformationAndSize(transformation, size);
    }
}
