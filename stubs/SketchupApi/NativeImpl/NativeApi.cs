// Stand-in for the SketchUp host API: the loaded native C API, set once by the plugin.
namespace Eltador.Sketchup.SketchupApi.NativeImpl;

public static class NativeApi
{
    public static INativeApi Do { get; set; }
}
