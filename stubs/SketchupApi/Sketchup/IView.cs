// Stand-in for the SketchUp host API: the model's view (camera, viewport, picking and the tools' drawing calls).
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IView
{
    ICamera Camera { get; }

    int ViewportWidth { get; }

    int ViewportHeight { get; }

    void AddObserver(IViewObserver observer);

    void RemoveObserver(IViewObserver observer);

    /// <summary>Redraws the view, which lets the active tool draw.</summary>
    void Invalidate();

    /// <summary>The nearest top-level component instance under the screen point, or null.</summary>
    IComponentInstance? PickInstance(int x, int y);

    /// <summary>The 3D point under the screen point: on the nearest face, else on the ground plane.</summary>
    dvec3 InputPoint(int x, int y);

    /// <summary>The ray (origin, unit direction; inches) from the camera through the screen point.</summary>
    (dvec3 Origin, dvec3 Direction) PickRay(int x, int y);

    /// <summary>Projects a point to screen pixels (z is the depth along the view direction).</summary>
    dvec3 Screen(dvec3 point);

    void SetDrawingColor(gvec4<byte> color);

    void SetColorFromLine(dvec3 from, dvec3 to);

    void SetLineStipple(LineStipplePattern pattern);

    void SetLineWidth(int width);

    void DrawLine(dvec3 from, dvec3 to);

    void DrawPolyline(dvec3[] vertices);

    void DrawTriangles(dvec3[] vertices);

    void DrawTriangleFan(dvec3[] vertices);
}
