// Stand-in for the renderer's remote link: the export progress display, which prints each new phase of an export.
using Eltador.Cad.RenderingSync;
using static Eltador.Cad.Remote.RendererConsole;

namespace Eltador.Cad.Remote;

public class PrintingExportProgress : IExportProgress
{
    private string? _message;

    public void ReportProgress(ProgressInfo info)
    {
        // Parsers report per element; one line per phase keeps the output readable.
        if (info.Message != _message)
        {
            _message = info.Message;
            Print($"ReportProgress: {info.Progress}% {info.Message}");
        }
    }
}
