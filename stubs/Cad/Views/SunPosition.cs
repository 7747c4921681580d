// Stand-in for the renderer's CAD interface library: the sun of a viewport.
namespace Eltador.Cad.Views;

public abstract record SunPosition;
