using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools.ToolActions;

/// <summary>
/// One handle of a tool. The tool routes the mouse to its active action: a press starts a drag, the
/// moves drag the handle and the release finishes the action. Coordinates are in inch.
/// </summary>
public abstract class ToolAction
{
    private const double HandleSize = 2;

    private bool _isPressed;

    public event EventHandler Finished;

    /// <summary>
    /// Where the handle is drawn and grabbed, or null while there is none.
    /// </summary>
    public abstract dvec3? HandlePosition { get; }

    /// <summary>
    /// True when the action follows the mouse without a press, as when picking a new point.
    /// </summary>
    protected virtual bool FollowsMouse => false;

    public void OnLButtonDown(int x, int y, IView view)
    {
        _isPressed = true;
        BeginDrag(x, y, view);
    }

    public void OnMouseMove(int x, int y, IView view)
    {
        if (_isPressed || FollowsMouse)
            Drag(x, y, view);
    }

    /// <summary>
    /// Only a release after a press of this action finishes it, so the release of the click that
    /// finished the previous action does not finish this one.
    /// </summary>
    public void OnLButtonUp(int x, int y, IView view)
    {
        if (!_isPressed)
            return;

        _isPressed = false;
        Drag(x, y, view);
        Finished?.Invoke(this, EventArgs.Empty);
    }

    public void Reset()
    {
        _isPressed = false;
    }

    public void Draw(IView view, bool isActive)
    {
        if (HandlePosition is not { } p)
            return;

        view.SetDrawingColor(isActive ? ToolUtils.HighlightEdgeColor : ToolUtils.HighlightColor);
        view.SetLineStipple(LineStipplePattern.Solid);
        view.SetLineWidth(2);
        view.DrawLine(p - dvec3.UnitX * HandleSize, p + dvec3.UnitX * HandleSize);
        view.DrawLine(p - dvec3.UnitY * HandleSize, p + dvec3.UnitY * HandleSize);
        view.DrawLine(p - dvec3.UnitZ * HandleSize, p + dvec3.UnitZ * HandleSize);
    }

    protected virtual void BeginDrag(int x, int y, IView view)
    {
    }

    protected abstract void Drag(int x, int y, IView view);

    /// <summary>
    /// Where the ray under the mouse meets the plane, or null when it runs parallel to it or the
    /// plane lies behind the eye.
    /// </summary>
    protected static dvec3? IntersectPlane(IView view, int x, int y, dvec3 point, dvec3 normal)
    {
        var (origin, direction) = view.PickRay(x, y);
        double denominator = dvec3.Dot(direction, normal);
        if (Math.Abs(denominator) < 1e-9)
            return null;

        double t = dvec3.Dot(point - origin, normal) / denominator;
        return t < 0 ? null : origin + direction * t;
    }
}
