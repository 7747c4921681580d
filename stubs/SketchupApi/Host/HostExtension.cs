// Stand-in for the SketchUp host: an extension registered with the application (Ruby SketchupExtension): its name and version.
namespace Eltador.Sketchup.SketchupApi.Host;

public class HostExtension
{
    public HostExtension(string name) => Name = name;

    public string Name { get; }

    public string Version { get; set; } = "";
}
