// Stand-in for the SketchUp host API: the stipple patterns of lines drawn by tools.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public enum LineStipplePattern
{
    Solid,
    Dashed,
    LongDash
}
