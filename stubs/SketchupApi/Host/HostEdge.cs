// Stand-in for the SketchUp host: an edge between two points (inches).
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostEdge : HostDrawingElement
{
    public HostEdge(HostModel model, dvec3 start, dvec3 end) : base(model)
    {
        Start = start;
        End = end;
    }

    public dvec3 Start { get; }

    public dvec3 End { get; }

    public override Tuple<dvec3, dvec3> Bounds => BoxOf([Start, End]);
}
