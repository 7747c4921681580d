// Stand-in for the SketchUp host API: an entity that is drawn (Ruby Sketchup::Drawingelement).
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IDrawingElement : IEntity
{
    /// <summary>Not hidden (the layer's visibility is not part of it, as in Ruby's visible?).</summary>
    bool IsVisible { get; }

    ILayer Layer { get; }

    IMaterial? Material { get; }

    /// <summary>(min, max) in the coordinates of the entities that hold it, inches.</summary>
    Tuple<dvec3, dvec3> Bounds { get; }
}
