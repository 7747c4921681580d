// Stand-in for the renderer's CAD interface library: the request to open the view panel.
namespace Eltador.Cad.Views;

public class OpenViewPanelRequestedEventArgs : EventArgs;
