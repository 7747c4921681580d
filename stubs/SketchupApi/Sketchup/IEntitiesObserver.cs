// Stand-in for the SketchUp host API: observer of an entities collection (Ruby Sketchup::EntitiesObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IEntitiesObserver
{
    void OnElementAdded(IEntities entities, IEntity entity);

    void OnElementModified(IEntities entities, IEntity entity);

    void OnElementRemoved(IEntities entities, EntityId entityId);

    void OnEraseEntities(IEntities entities);
}
