// Stand-in for the renderer's CAD interface library: the request to place a sound source.
namespace Eltador.Cad.Sounds;

public class SoundSourcePlacementRequestedEventArgs : EventArgs;
