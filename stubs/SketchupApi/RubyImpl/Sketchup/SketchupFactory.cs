// Stand-in for the SketchUp host API: creates host objects for the plugin (none are asked for yet).
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.RubyImpl.Sketchup;

public class SketchupFactory : ISketchupFactory
{
}
