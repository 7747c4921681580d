// Stand-in for the SketchUp host: a section plane: a point and the normal of the side cut away; one per entities collection is active.
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostSectionPlane : HostDrawingElement, ISectionPlane
{
    public HostSectionPlane(HostModel model, dvec3 point, dvec3 normal) : base(model)
    {
        Point = point;
        Normal = normal / normal.Length;
    }

    public dvec3 Point { get; }

    public dvec3 Normal { get; }

    public dvec4 Plane => new(Normal.x, Normal.y, Normal.z, -(Normal.x * Point.x + Normal.y * Point.y + Normal.z * Point.z));

    public bool IsActive { get; private set; }

    public override Tuple<dvec3, dvec3> Bounds => BoxOf([Point]);

    /// <summary>Sets the flag without undo or callbacks (model file loading).</summary>
    internal void LoadActive(bool active) => IsActive = active;
}
