/*
 * Passes native observer callbacks on as .NET events. The constructor registers the instance with
 * the application, and each callback raises a matching event. The render-instances callback packs
 * its arguments into RenderInstancesUpdatedEventArgs. With no subscribers, the null-conditional
 * invoke does nothing.
 */
using System;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Observers;

public class RenderInstancesObserver : ICommonObserver
{
    public event EventHandler? ObserverAttached;

    public event EventHandler<RenderInstancesUpdatedEventArgs>? RenderInstancesUpdated;

    public RenderInstancesObserver(ISketchup sketchup)
    {
        sketchup.AddObserver(this);
    }

    public void OnObserverAttached()
    {
        ObserverAttached?.Invoke(this, EventArgs.Empty);
    }

    public void OnRenderInstancesUpdated(EntityId modelId, string pluginName, IComponentDefinition componentDefinition)
    {
        RenderInstancesUpdated?.Invoke(this, new RenderInstancesUpdatedEventArgs
        {
            ModelId = modelId,
            PluginName = pluginName,
            ComponentDefinition = componentDefinition
        });
    }
}

public class RenderInstancesUpdatedEventArgs
{
    public EntityId ModelId { get; set; }
    public string? PluginName { get; set; }
    public IComponentDefinition ComponentDefinition { get; set; } = null!;
}
