// Stand-in for the SketchUp host API: observer of a model's materials (Ruby Sketchup::MaterialsObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IMaterialsObserver
{
    void OnMaterialAdd(IMaterial material);

    void OnMaterialChange(IMaterial material);

    void OnMaterialRemove(IMaterial material);

    void OnMaterialUndoRedo(IMaterial material);

    void OnMaterialSetCurrent(IMaterial material);
}
