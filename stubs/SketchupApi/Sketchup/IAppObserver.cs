// Stand-in for the SketchUp host API: observer of the application (Ruby Sketchup::AppObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IAppObserver
{
    void OnNewModel(IModel model);

    void OnOpenModel(IModel model);

    void OnActivateModel(IModel model);

    void OnQuit();
}
