using Eltador.Cad.ExportedWorld;
using Eltador.Cad.RenderingSync;
using Eltador.Cad.Views;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin;

/// <summary>
/// The renderer's live viewport as the session uses it: every call reaches the renderer through
/// the event queue, in order with the events queued before it.
/// </summary>
public interface ISynchronizedLiveViewport
{
    /// <summary>
    /// The renderer's viewport the calls are passed to.
    /// </summary>
    ILiveViewport Viewport { get; }

    ISynchronizedEventQueue EventQueue { get; }

    void SetWorld(ExportedWorld world);

    void InitializeContext(ViewportContext context, ViewContent content, bool reset);

    void SetCamera(Camera camera);

    void SetSunPosition(SunPosition sunPosition);

    void SetSectionPlane(SectionPlane sectionPlane);

    void SetViewportResolution(int width, int height);

    void SetCameraSyncState(bool enabled);

    IExportProgress StartExport();

    void FinishExport();
}
