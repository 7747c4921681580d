/*
 * Exposes a request to open the about dialog, completing once every async handler subscribed to
 * its event has been awaited.
 */
using System;
using System.Threading.Tasks;
using Eltador.Cad;

namespace Eltador.Sketchup.Plugin;

public class SketchupAboutDialog : ICadAboutDialog
{
    public event EventHandler<AsyncEventArgs>? OpenAboutDialogRequested;

    public async Task RequestOpenAboutDialogAsync()
    {
        await OpenAboutDialogRequested.InvokeAsync(this, new AsyncEventArgs());
    }
}
