// Stand-in for the renderer's CAD interface library: what a viewport shows: a document, or a view (scene) of it.
using Eltador.Cad.Documents;
using Eltador.Cad.Views;

namespace Eltador.Cad.RenderingSync;

public record ViewportContext(ICadDocument Document, ICadView? View)
{
    public static ViewportContext CreateFromView(ICadView view) => new(view.Document, view);

    public static ViewportContext CreateFromDocument(ICadDocument document) => new(document, null);
}
