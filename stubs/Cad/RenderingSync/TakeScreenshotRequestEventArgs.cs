// Stand-in for the renderer's CAD interface library: the request to take a screenshot.
namespace Eltador.Cad.RenderingSync;

public class TakeScreenshotRequestEventArgs : EventArgs;
