// Stand-in for the SketchUp host: how a definition's instances behave (scale handles, facing the camera).
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostBehavior : IBehavior
{
    public ScaleMask NoScaleMask { get; set; }

    public bool AlwaysFaceCamera { get; set; }
}
