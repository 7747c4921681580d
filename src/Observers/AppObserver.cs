using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Observers;

/// <summary>
/// Registers itself with the application when it is constructed and reports when SketchUp quits.
/// </summary>
public class AppObserver : IAppObserver
{
    public event EventHandler? SketchupQuit;

    public AppObserver(ISketchup sketchup)
    {
        sketchup.AddObserver(this);
    }

    public void OnNewModel(IModel model) { }

    public void OnOpenModel(IModel model) { }

    public void OnActivateModel(IModel model) { }

    public void OnQuit()
    {
        SketchupQuit?.Invoke(this, EventArgs.Empty);
    }
}
