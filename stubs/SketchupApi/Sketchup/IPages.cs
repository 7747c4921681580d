// Stand-in for the SketchUp host API: the pages of a model (Ruby Sketchup::Pages).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IPages : IEnumerable<IPage>
{
    IModel Parent { get; }

    /// <summary>Setting it applies the page to the model and view, as Page#use / Pages#selected_page= do.</summary>
    IPage? SelectedPage { get; set; }

    /// <summary>Adds a page that captures the current view camera, shadow info and hidden layers.</summary>
    IPage Add(string name);

    void AddObserver(IPagesObserver observer);
}
