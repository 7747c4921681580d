// Stand-in for the SketchUp host API: the namespace of extension helpers. Nothing of it is used; a namespace without a
// type does not exist for the compiler, so this empty marker lets the plugin's using resolve.
namespace Eltador.Sketchup.SketchupExtensions;

internal static class Placeholder
{
}
