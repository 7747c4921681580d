// Stand-in for the SketchUp host: an extension registered with the application (Ruby SketchupExtension): its version.
namespace Eltador.Sketchup.SketchupApi.Host;

public class HostExtension
{
    public string Version { get; set; } = "";
}
