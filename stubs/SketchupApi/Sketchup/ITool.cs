// Stand-in for the SketchUp host API: a tool that the model's tool stack activates and sends view input to.
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ITool
{
    void Activate(IView view);

    void Deactivate(IView view);

    void OnMouseMove(int flags, int x, int y, IView view);

    void OnLButtonDown(int flags, int x, int y, IView view);

    void OnLButtonUp(int flags, int x, int y, IView view);

    void OnCancel(int reason, IView view);

    void Draw(IView view);

    /// <summary>The box (min, max) that the tool draws into, or null.</summary>
    Tuple<dvec3, dvec3>? GetExtents();
}
