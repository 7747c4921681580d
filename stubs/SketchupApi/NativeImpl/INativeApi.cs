// Stand-in for the SketchUp host API: the native C API library (SketchUpAPI) as the loader binds it; the stand-in reads model files itself, so no
// function of it is needed.
namespace Eltador.Sketchup.SketchupApi.NativeImpl;

public interface INativeApi
{
}
