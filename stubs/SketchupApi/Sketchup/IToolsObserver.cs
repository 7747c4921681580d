// Stand-in for the SketchUp host API: observer of the model's active tool.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IToolsObserver
{
    void OnActiveToolChanged(int activeToolId, string activeToolName);
}
