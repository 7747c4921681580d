using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools.ToolActions;

/// <summary>
/// Picks a point through the view's input point. While active it follows the mouse, so it places a
/// new point with one click or moves an existing one by dragging its handle.
/// </summary>
public class MovePointAction : ToolAction
{
    private readonly Func<dvec3?> _getPoint;
    private readonly Action<dvec3> _setPoint;

    public MovePointAction(ISketchup sketchup, ISketchupFactory sketchupFactory, Func<dvec3?> getPoint, Action<dvec3> setPoint)
    {
        _getPoint = getPoint;
        _setPoint = setPoint;
    }

    public override dvec3? HandlePosition => _getPoint();

    protected override bool FollowsMouse => true;

    protected override void BeginDrag(int x, int y, IView view)
    {
        Drag(x, y, view);
    }

    protected override void Drag(int x, int y, IView view)
    {
        _setPoint(view.InputPoint(x, y));
    }
}
