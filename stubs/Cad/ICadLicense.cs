// Stand-in for the renderer's CAD interface library: store and user area requests.
namespace Eltador.Cad;

public interface ICadLicense
{
    event EventHandler<AsyncEventArgs>? OpenEltadorStoreRequested;
    event EventHandler<AsyncEventArgs>? OpenUserAreaRequested;
    Task RequestOpenEltadorStoreAsync();
    Task RequestOpenUserAreaAsync();
}
