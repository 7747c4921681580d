// Stand-in for the renderer's remote link: the renderer's side of the link to a CAD host.
namespace Eltador.Cad.Remote;

public interface ICadConsumer
{
    Task ShutdownAsync();
}
