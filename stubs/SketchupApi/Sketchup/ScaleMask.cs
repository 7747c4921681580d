// Stand-in for the SketchUp host API: the scale handles a definition hides (Ruby Behavior#no_scale_mask bits).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

[Flags]
public enum ScaleMask
{
    None = 0,
    X = 1,
    Y = 2,
    Z = 4,
    XZ = 8,
    YZ = 16,
    XY = 32,
    Uniform = 64,
    All = 127
}
