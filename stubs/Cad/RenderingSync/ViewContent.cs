// Stand-in for the renderer's CAD interface library: the content of a viewport; null entries are not sent.
using Eltador.Cad.Views;

namespace Eltador.Cad.RenderingSync;

using Eltador.Cad.ExportedWorld;

public class ViewContent
{
    public ExportedWorld? World { get; init; }
    public Camera? Camera { get; init; }
    public SunPosition? SunPosition { get; init; }
    public SectionPlane? SectionPlane { get; init; }
}
