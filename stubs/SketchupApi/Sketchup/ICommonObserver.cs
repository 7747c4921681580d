// Stand-in for the SketchUp host API: the host's own observer for render instances that other extensions update.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ICommonObserver
{
    void OnObserverAttached();

    void OnRenderInstancesUpdated(EntityId modelId, string pluginName, IComponentDefinition componentDefinition);
}
