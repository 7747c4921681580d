// Stand-in for the SketchUp host API: a camera of the view or of a page (Ruby Sketchup::Camera). Inches, Z up.
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ICamera
{
    dvec3 Eye { get; }

    dvec3 Target { get; }

    dvec3 Up { get; }

    /// <summary>Unit vector from eye to target.</summary>
    dvec3 Direction { get; }

    bool Perspective { get; set; }

    /// <summary>Vertical field of view, degrees.</summary>
    double FieldOfView { get; set; }

    /// <summary>Visible height of a parallel projection, inches.</summary>
    double Height { get; set; }

    void Set(dvec3 eye, dvec3 target, dvec3 up);
}
