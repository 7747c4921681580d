// Stand-in for the SketchUp host API: the scale handles a definition hides (Ruby Behavior#no_scale_mask bits).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

[Flags]
public enum ScaleMask
{
    Uniform = 64,
    All = 127
}
