using Eltador.Cad.ExportedWorld;
using Eltador.Cad.RenderingSync;
using Eltador.Cad.Views;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin;

/// <summary>
/// Queues each call on the event queue, so the renderer gets it after the events raised before it.
/// </summary>
public class SynchronizedLiveViewport : ISynchronizedLiveViewport
{
    public SynchronizedLiveViewport(ILiveViewport viewport, ISynchronizedEventQueue eventQueue)
    {
        Viewport = viewport;
        EventQueue = eventQueue;
    }

    public ILiveViewport Viewport { get; }

    public ISynchronizedEventQueue EventQueue { get; }

    public void SetWorld(ExportedWorld world) => EventQueue.Enqueue(() => Viewport.SetWorld(world));

    public void InitializeContext(ViewportContext context, ViewContent content, bool reset) =>
        EventQueue.Enqueue(() => Viewport.InitializeContext(context, content, reset));

    public void SetCamera(Camera camera) => EventQueue.Enqueue(() => Viewport.SetCamera(camera));

    public void SetSunPosition(SunPosition sunPosition) => EventQueue.Enqueue(() => Viewport.SetSunPosition(sunPosition));

    public void SetSectionPlane(SectionPlane sectionPlane) => EventQueue.Enqueue(() => Viewport.SetSectionPlane(sectionPlane));

    public void SetViewportResolution(int width, int height) =>
        EventQueue.Enqueue(() => Viewport.SetViewportResolution(width, height));

    public void SetCameraSyncState(bool enabled) => EventQueue.Enqueue(() => Viewport.SetCameraSyncState(enabled));

    /// <summary>
    /// The renderer's progress handle exists only once the queued start has run; reports are
    /// queued behind it, so they always find it.
    /// </summary>
    public IExportProgress StartExport()
    {
        var progress = new QueuedExportProgress(EventQueue);
        EventQueue.Enqueue(() => progress.Target = Viewport.StartExport());
        return progress;
    }

    public void FinishExport() => EventQueue.Enqueue(() => Viewport.FinishExport());

    private sealed class QueuedExportProgress(ISynchronizedEventQueue eventQueue) : IExportProgress
    {
        public IExportProgress? Target { get; set; }

        public void ReportProgress(ProgressInfo info) => eventQueue.Enqueue(() => Target!.ReportProgress(info));
    }
}
