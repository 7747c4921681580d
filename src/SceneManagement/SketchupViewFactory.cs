/*
 * Creates a view for one page of a document, with no further setup.
 */
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.SceneManagement;

public class SketchupViewFactory
{
    public SketchupView CreateView(SketchupDocument document, IPage page)
    {
        return new SketchupView(document, page);
    }
}
