// Stand-in for the SketchUp host: the options of a model (only the page options are kept).
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostOptionsManager : IOptionsManager
{
    public HostPageOptions PageOptions { get; } = new();

    IPageOptions IOptionsManager.PageOptions => PageOptions;
}
