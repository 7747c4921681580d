// Stand-in for the SketchUp host API: observer of a model's pages (Ruby Sketchup::PagesObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IPagesObserver
{
    void OnContentsModified(IPages pages);

    void OnElementAdded(IPages pages, IPage page);

    void OnElementRemoved(IPages pages, IPage page);
}
