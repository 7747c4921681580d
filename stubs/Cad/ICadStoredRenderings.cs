// Stand-in for the renderer's CAD interface library: stored renderings (screenshots) of a document.
using Eltador.Cad.Documents;
using Eltador.Cad.RenderingSync;

namespace Eltador.Cad;

public interface ICadStoredRenderings
{
    event EventHandler<TakeScreenshotRequestEventArgs> TakeScreenshotRequested;
    Task StoreScreenshotAsync(ICadDocument targetDocument, string viewName, string sourceFilename);
}
