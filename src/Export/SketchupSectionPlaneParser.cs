using Eltador.Cad.RenderingSync;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Export;

public class SketchupSectionPlaneParser
{
    /// <summary>
    /// The model's active section plane in renderer coordinates: the normal (x, y, z) becomes (x, z, -y)
    /// and the distance turns from inches to meters, so points on the plane stay on it.
    /// </summary>
    public SectionPlane ParseActiveSectionPlane(IModel model)
    {
        if (model.Entities.ActiveSectionPlane is not { } sectionPlane)
        {
            return new NoSectionPlane();
        }

        var plane = sectionPlane.Plane;
        return new ExplicitSectionPlane(new dvec4(plane.x, plane.z, -plane.y, plane.w * 0.0254));
    }
}
