// Stand-in for the SketchUp host API: how a definition's instances behave (Ruby Sketchup::Behavior).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IBehavior
{
    ScaleMask NoScaleMask { set; }

    bool AlwaysFaceCamera { set; }
}
