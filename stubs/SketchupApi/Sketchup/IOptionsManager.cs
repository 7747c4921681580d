// Stand-in for the SketchUp host API: the options of a model (Ruby Sketchup::OptionsManager).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IOptionsManager
{
    IPageOptions PageOptions { get; }
}
