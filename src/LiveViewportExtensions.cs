using Eltador.Cad.RenderingSync;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin;

public static class LiveViewportExtensions
{
    /// <summary>
    /// Passes the flag to the renderer through the event queue, in order with the events.
    /// </summary>
    public static void SetAreLiveUpdatesRequested(this ILiveViewport viewport, ISynchronizedEventQueue eventQueue, bool areLiveUpdatesRequested)
    {
        eventQueue.Enqueue(() => viewport.SetAreLiveUpdatesRequested(areLiveUpdatesRequested));
    }
}
