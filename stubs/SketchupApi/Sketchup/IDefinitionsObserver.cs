// Stand-in for the SketchUp host API: observer of a model's definitions (Ruby Sketchup::DefinitionsObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IDefinitionsObserver
{
    void OnComponentAdded(IComponentDefinition definition);

    void OnComponentRemoved();
}
