// Stand-in for the SketchUp host API: the page options of a model (Ruby options["PageOptions"]).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IPageOptions
{
    bool ShowTransition { get; }
}
