// Stand-in for the SketchUp host API: what changed in a shadow info.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public enum ShadowInfoChangeType
{
    Unknown,
    DisplayShadows,
    Time,
    Date,
    DisplayOnFaces,
    Light,
    Dark
}
