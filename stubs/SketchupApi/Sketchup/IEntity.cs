// Stand-in for the SketchUp host API: any entity (Ruby Sketchup::Entity).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IEntity
{
    EntityId Id { get; }

    bool IsDeleted { get; }

    /// <summary>The owning entity: a definition for its elements, the dictionaries for a dictionary, ...; null at the top.</summary>
    IEntity? Parent { get; }

    IModel Model { get; }

    IAttributeDictionaries? AttributeDictionaries { get; }

    IAttributeDictionary? AttributeDictionary(string name, bool create);

    void AddObserver(IEntityObserver observer);

    void RemoveObserver(IEntityObserver observer);
}
