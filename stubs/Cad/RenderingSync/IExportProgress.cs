// Stand-in for the renderer's CAD interface library: the progress report of a running export.
namespace Eltador.Cad.RenderingSync;

public interface IExportProgress
{
    void ReportProgress(ProgressInfo info);
}
