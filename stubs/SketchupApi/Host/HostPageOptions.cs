// Stand-in for the SketchUp host: the page options of a model.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostPageOptions : IPageOptions
{
    /// <summary>Whether selecting a page animates the transition (SketchUp's default: on).</summary>
    public bool ShowTransition { get; set; } = true;
}
