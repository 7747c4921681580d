// Stand-in for the SketchUp host API: a component definition (Ruby Sketchup::ComponentDefinition); groups have one too.
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IComponentDefinition : IDrawingElement, IEntitiesHost
{
    IEntities Entities { get; }

    string Name { get; }

    /// <summary>The file the definition was loaded from, empty for one made in the model.</summary>
    string Path { get; }

    IBehavior Behavior { get; }

    /// <summary>Model-space transformations (inches) where another extension renders extra copies of the definition.</summary>
    IReadOnlyList<dmat4> RenderInstances { get; }

    /// <summary>Writes the definition as a model file.</summary>
    void SaveAs(string path);
}
