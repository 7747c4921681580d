// Stand-in for the SketchUp host API: creates host objects for the plugin's tool actions.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface ISketchupFactory
{
}
