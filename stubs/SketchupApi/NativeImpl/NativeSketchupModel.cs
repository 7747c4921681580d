// Stand-in for the SketchUp host API: a model file read through the native C API, outside the application's open models (for its Bounds).
using Eltador.Sketchup.SketchupApi.Host;

namespace Eltador.Sketchup.SketchupApi.NativeImpl;

public class NativeSketchupModel : HostModel
{
    public NativeSketchupModel(string filePath) : base(filePath)
    {
    }

    /// <summary>Releases the file's model: it is no longer valid.</summary>
    public override void Dispose() => IsValid = false;
}
