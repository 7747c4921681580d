// Stand-in for the renderer's CAD interface library: sound support of the host.
namespace Eltador.Cad.Sounds;

public interface ICadSound
{
    event EventHandler<SoundSourcePlacementRequestedEventArgs> SoundSourcePlacementRequested;
    bool IsAuralizationSupported { get; }
}
