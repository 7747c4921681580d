/*
 * Lets callers ask for the feedback dialog by raising OpenFeedbackDialogRequested and awaiting its
 * handlers.
 */
#nullable enable

using Eltador.Async;
using Eltador.Cad;

namespace Eltador.Sketchup.Plugin;

public class SketchupFeedbackDialog : ICadFeedbackDialog
{
    public event EventHandler<AsyncEventArgs>? OpenFeedbackDialogRequested;

    public async Task RequestOpenFeedbackDialogAsync()
    {
        await OpenFeedbackDialogRequested.InvokeAsync(this, new AsyncEventArgs());
    }
}
