// Stand-in for the SketchUp host API: the materials of a model (Ruby Sketchup::Materials).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IMaterials
{
    IEnumerable<IMaterial> GetAllMaterials();

    IMaterial Add(string name);

    IMaterial? Current { get; set; }

    void AddObserver(IMaterialsObserver observer);

    void RemoveObserver(IMaterialsObserver observer);
}
