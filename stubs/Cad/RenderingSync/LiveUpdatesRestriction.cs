// Stand-in for the renderer's CAD interface library: where live updates are allowed.
namespace Eltador.Cad.RenderingSync;

public enum LiveUpdatesRestriction
{
    OnlyForPopUp,
    OnlyForBrowser,
    All
}
