/*
 * Turns requests to open the store or the user area into async events, which the awaited handlers
 * carry out.
 */
#nullable enable

using Eltador.Async;
using Eltador.Cad;

namespace Eltador.Sketchup.Plugin;

public class SketchupLicense : ICadLicense
{
    public event EventHandler<AsyncEventArgs>? OpenEltadorStoreRequested;
    public event EventHandler<AsyncEventArgs>? OpenUserAreaRequested;

    public async Task RequestOpenEltadorStoreAsync()
    {
        await OpenEltadorStoreRequested.InvokeAsync(this, new AsyncEventArgs());
    }

    public async Task RequestOpenUserAreaAsync()
    {
        await OpenUserAreaRequested.InvokeAsync(this, new AsyncEventArgs());
    }
}
