// Stand-in for the SketchUp host API: what the native loader returns for INativeApi: the stand-in's C API, which has no functions of its own.
namespace Eltador.Sketchup.SketchupApi.NativeImpl;

public class HostNativeApi : INativeApi
{
}
