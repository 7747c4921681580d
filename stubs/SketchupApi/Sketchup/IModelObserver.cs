// Stand-in for the SketchUp host API: observer of a model's operations and saving (Ruby Sketchup::ModelObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IModelObserver
{
    void OnActivePathChanged(IModel model);

    void OnPreSaveModel(IModel model);

    void OnPostSaveModel(IModel model);

    void OnTransactionAbort(IModel model);

    void OnTransactionCommit(IModel model);

    void OnTransactionEmpty(IModel model);

    void OnTransactionRedo(IModel model);

    void OnTransactionStart(IModel model);

    void OnTransactionUndo(IModel model);
}
