// Stand-in for the SketchUp host API: the model's view. It owns the camera, picks with rays through screen points and
// counts what the tools draw (nothing is rendered).
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostView : IView
{
    private readonly HostModel _model;
    private readonly HostCamera _camera;
    private readonly HostObservers<IViewObserver> _observers = new();

    public HostView(HostModel model)
    {
        _model = model;
        _camera = model.Camera.Copy();
        // Any change of the view's camera (host side, scenes or the plugin) is a view change.
        _camera.Changed += NotifyViewChanged;
    }

    public ICamera Camera => _camera;

    public int ViewportWidth { get; private set; } = 1280;

    public int ViewportHeight { get; private set; } = 720;

    /// <summary>Host side: the drawing state the tools set last.</summary>
    public gvec4<byte> DrawingColor { get; private set; } = new(0, 0, 0, 255);

    public LineStipplePattern LineStipple { get; private set; } = LineStipplePattern.Solid;

    public int LineWidth { get; private set; } = 1;

    /// <summary>Host side: the box the active tool draws into, asked at each redraw to keep it in view.</summary>
    public Tuple<dvec3, dvec3>? ToolExtents { get; private set; }

    /// <summary>Host side: lines and triangles drawn since the last redraw began.</summary>
    public int DrawnPrimitives { get; private set; }

    public void AddObserver(IViewObserver observer) => _observers.Add(observer);

    public void RemoveObserver(IViewObserver observer) => _observers.Remove(observer);

    /// <summary>Host side: resizes the viewport, as when the user resizes the window.</summary>
    public void SetViewportSize(int width, int height)
    {
        ViewportWidth = width;
        ViewportHeight = height;
        Console.WriteLine($"[sketchup] viewport {width}x{height}");
        NotifyViewChanged();
    }

    /// <summary>Host side: moves the camera, as when the user orbits, pans or zooms.</summary>
    public void SetCamera(dvec3 eye, dvec3 target, dvec3 up)
    {
        Console.WriteLine($"[sketchup] camera eye ({eye.x:0.##}, {eye.y:0.##}, {eye.z:0.##}) target ({target.x:0.##}, {target.y:0.##}, {target.z:0.##})");
        _camera.Set(eye, target, up);
    }

    public void Invalidate()
    {
        DrawnPrimitives = 0;
        ToolExtents = _model.ActiveTool?.GetExtents();
        _model.ActiveTool?.Draw(this);
    }

    public IComponentInstance? PickInstance(int x, int y)
    {
        var (origin, direction) = PickRay(x, y);
        IComponentInstance? nearest = null;
        var nearestDistance = double.PositiveInfinity;
        foreach (var instance in _model.Entities.OfType<IComponentInstance>().Where(i => i.IsVisible))
        {
            var (min, max) = instance.Bounds;
            if (HitBox(origin, direction, min, max) is { } distance && distance < nearestDistance)
            {
                nearest = instance;
                nearestDistance = distance;
            }
        }

        return nearest;
    }

    public dvec3 InputPoint(int x, int y)
    {
        var (origin, direction) = PickRay(x, y);
        if (RayTest(origin, direction) is { } hit)
            return hit;

        // No face under the point: the ground plane, or when looking away from it, a point at the target's depth.
        var ground = Math.Abs(direction.z) > 1e-12 ? -origin.z / direction.z : -1;
        var distance = ground > 0 ? ground : dvec3.Dot(_camera.Target - origin, _camera.Direction) / dvec3.Dot(direction, _camera.Direction);
        return origin + direction * distance;
    }

    /// <summary>The nearest point where the ray hits a face of the model (also inside groups and instances), or null.</summary>
    public dvec3? RayTest(dvec3 origin, dvec3 direction)
    {
        var nearest = double.PositiveInfinity;
        foreach (var (mesh, transformation) in Meshes(_model.Entities, dmat4.Identity))
        {
            var points = mesh.Points.Select(p => (transformation * new dvec4(p, 1)).xyz).ToArray();
            var indices = mesh.TriangleIndices;
            for (var i = 0; i + 2 < indices.Length; i += 3)
            {
                if (HitTriangle(origin, direction, points[indices[i]], points[indices[i + 1]], points[indices[i + 2]]) is { } distance && distance < nearest)
                    nearest = distance;
            }
        }

        return double.IsPositiveInfinity(nearest) ? null : origin + direction * nearest;
    }

    public dvec3 Screen(dvec3 point)
    {
        var (forward, right, up) = Axes();
        var offset = point - _camera.Eye;
        var depth = dvec3.Dot(offset, forward);
        var (halfWidth, halfHeight) = HalfExtents(depth);
        var sx = dvec3.Dot(offset, right) / halfWidth;
        var sy = dvec3.Dot(offset, up) / halfHeight;
        return new dvec3((sx + 1) / 2 * ViewportWidth, (1 - sy) / 2 * ViewportHeight, depth);
    }

    public void SetDrawingColor(gvec4<byte> color) => DrawingColor = color;

    /// <summary>Colors along an axis take that axis' color (red x, green y, blue z), other lines black.</summary>
    public void SetColorFromLine(dvec3 from, dvec3 to)
    {
        var d = to - from;
        DrawingColor = d.y == 0 && d.z == 0 && d.x != 0 ? new gvec4<byte>(255, 0, 0, 255)
            : d.x == 0 && d.z == 0 && d.y != 0 ? new gvec4<byte>(0, 255, 0, 255)
            : d.x == 0 && d.y == 0 && d.z != 0 ? new gvec4<byte>(0, 0, 255, 255)
            : new gvec4<byte>(0, 0, 0, 255);
    }

    public void SetLineStipple(LineStipplePattern pattern) => LineStipple = pattern;

    public void SetLineWidth(int width) => LineWidth = width;

    public void DrawLine(dvec3 from, dvec3 to) => DrawnPrimitives++;

    public void DrawPolyline(dvec3[] vertices) => DrawnPrimitives += Math.Max(vertices.Length - 1, 0);

    public void DrawTriangles(dvec3[] vertices) => DrawnPrimitives += vertices.Length / 3;

    public void DrawTriangleFan(dvec3[] vertices) => DrawnPrimitives += Math.Max(vertices.Length - 2, 0);

    private void NotifyViewChanged()
    {
        _observers.Notify(o => o.OnViewChanged(this));
    }

    /// <summary>The camera's forward, right and up unit vectors.</summary>
    private (dvec3 Forward, dvec3 Right, dvec3 Up) Axes()
    {
        var forward = (_camera.Target - _camera.Eye).Normalized;
        var right = dvec3.Cross(forward, _camera.Up).Normalized;
        return (forward, right, dvec3.Cross(right, forward));
    }

    /// <summary>Half the visible width and height at a depth (inches).</summary>
    private (double, double) HalfExtents(double depth)
    {
        var halfHeight = _camera.Perspective ? depth * Math.Tan(_camera.FieldOfView * Math.PI / 360) : _camera.Height / 2;
        return (halfHeight * ViewportWidth / ViewportHeight, halfHeight);
    }

    /// <summary>The ray (origin, unit direction) through a screen point.</summary>
    public (dvec3 Origin, dvec3 Direction) PickRay(int x, int y)
    {
        var (forward, right, up) = Axes();
        var sx = 2.0 * x / ViewportWidth - 1;
        var sy = 1 - 2.0 * y / ViewportHeight;
        var (halfWidth, halfHeight) = HalfExtents(1);
        var side = right * (sx * halfWidth) + up * (sy * halfHeight);
        return _camera.Perspective ? (_camera.Eye, (forward + side).Normalized) : (_camera.Eye + side, forward);
    }

    /// <summary>The meshes of all faces with their transformation to model coordinates, also inside groups and instances.
    /// The contents of an open group or instance already report model coordinates.</summary>
    private IEnumerable<(IPolygonMesh, dmat4)> Meshes(IEnumerable<IEntity> entities, dmat4 transformation)
    {
        foreach (var entity in entities.Where(e => e is not IDrawingElement { IsVisible: false }))
        {
            var (definition, local) = entity switch
            {
                IComponentInstance instance => (instance.Definition, instance.Transformation),
                IGroup group => (group.Definition, group.Transformation),
                _ => (null, dmat4.Identity)
            };
            if (entity is IFace face)
                yield return (face.Mesh(), transformation);
            else if (definition != null)
            {
                var inner = _model.ActivePath.Contains(entity) ? dmat4.Identity : transformation * local;
                foreach (var mesh in Meshes(definition.Entities, inner))
                    yield return mesh;
            }
        }
    }

    /// <summary>Distance along the ray to the triangle, or null when the ray misses it (Moeller-Trumbore).</summary>
    private static double? HitTriangle(dvec3 origin, dvec3 direction, dvec3 a, dvec3 b, dvec3 c)
    {
        dvec3 ab = b - a, ac = c - a;
        var p = dvec3.Cross(direction, ac);
        var determinant = dvec3.Dot(ab, p);
        if (Math.Abs(determinant) < 1e-12)
            return null;
        var offset = origin - a;
        var u = dvec3.Dot(offset, p) / determinant;
        var q = dvec3.Cross(offset, ab);
        var v = dvec3.Dot(direction, q) / determinant;
        var distance = dvec3.Dot(ac, q) / determinant;
        return u < 0 || v < 0 || u + v > 1 || distance <= 0 ? null : distance;
    }

    private static double Get(dvec3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

    /// <summary>Distance along the ray to the box, or null when the ray misses it (slab test).</summary>
    private static double? HitBox(dvec3 origin, dvec3 direction, dvec3 min, dvec3 max)
    {
        double near = 0, far = double.PositiveInfinity;
        for (var axis = 0; axis < 3; axis++)
        {
            double o = Get(origin, axis), d = Get(direction, axis), lo = Get(min, axis), hi = Get(max, axis);
            if (Math.Abs(d) < 1e-12)
            {
                if (o < lo || o > hi)
                    return null;
                continue;
            }

            double t1 = (lo - o) / d, t2 = (hi - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
        }

        return near <= far ? near : null;
    }
}
