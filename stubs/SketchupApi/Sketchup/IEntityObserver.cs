// Stand-in for the SketchUp host API: observer of one entity (Ruby Sketchup::EntityObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IEntityObserver
{
    void OnChangeEntity(IEntity entity);

    void OnEraseEntity(IEntity entity);
}
