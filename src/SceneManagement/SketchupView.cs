using Eltador.Cad;
using Eltador.Cad.Documents;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.SceneManagement;

/// <summary>
/// A view of the renderer for one page (scene) of a document. Name holds the page name as last
/// seen, so SketchupViews can detect renames.
/// </summary>
public class SketchupView : ISketchupView
{
    public SketchupView(SketchupDocument document, IPage page)
    {
        Document = document;
        Page = page;
        Name = page.Name;
    }

    public ICadDocument Document { get; }

    public IPage Page { get; }

    public string Name { get; set; }

    public void VerifyAccess()
    {
        Document.VerifyAccess();
        if (!Page.Model.Pages.Contains(Page))
        {
            throw new ObjectInvalidException(this);
        }
    }
}
