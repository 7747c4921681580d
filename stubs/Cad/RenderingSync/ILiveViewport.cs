// Stand-in for the renderer's CAD interface library: the renderer's viewport that a live sync session feeds.
using Eltador.Cad.Views;

namespace Eltador.Cad.RenderingSync;

using Eltador.Cad.ExportedWorld;

public interface ILiveViewport
{
    /// <summary>Sets view and content; with reset, null content entries clear, otherwise they keep the current value.</summary>
    void InitializeContext(ViewportContext context, ViewContent content, bool reset);
    void SetWorld(ExportedWorld world);
    void SetCamera(Camera camera);
    void SetSunPosition(SunPosition sunPosition);
    void SetCameraSyncState(bool enabled);
    void SetSectionPlane(SectionPlane sectionPlane);
    void SetViewportResolution(int width, int height);
    IExportProgress StartExport();
    void FinishExport();
    void SetAreLiveUpdatesRequested(bool areLiveUpdatesRequested);
}
