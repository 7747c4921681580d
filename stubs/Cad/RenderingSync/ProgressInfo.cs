// Stand-in for the renderer's CAD interface library: a progress value (percent) with its message.
namespace Eltador.Cad.RenderingSync;

public record ProgressInfo(int Progress, string Message);
