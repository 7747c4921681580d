using Eltador.Cad.CustomObjects;
using Eltador.Localization;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Observers;

public partial class ExternalDocumentFileObserver
{
    /// <summary>
    /// Called on the watcher's thread when the linked file changed: on the host thread, the proxy
    /// definition is rebuilt for the file's new bounds in one undo step. SketchUp reports only the
    /// proxy's edges, so the session rendering this model is told that the definition changed and
    /// exports the file's new content.
    /// </summary>
    private void UpdateProxyComponent(IComponentDefinition proxyComponentDefinition, FileSystemEventArgs args)
    {
        _logger.LogDebug($"'{args.ChangeType}' Event for watched file: {args.FullPath}");
        _dispatcher.InvokeAsync(() =>
        {
            // A closed document's watchers may still report; its model is no longer valid.
            if (proxyComponentDefinition.IsDeleted || !proxyComponentDefinition.Model.IsValid)
            {
                return;
            }

            var model = proxyComponentDefinition.Model;
            var document = new ExternalDocument { Filepath = args.FullPath };
            model.RunOperation(SketchUp.Objects_ExternalDocument_EditUndoStep_Name, () =>
            {
                _customObjectSerializer.RewriteExternalDocumentDefinition(proxyComponentDefinition, document);
                if (_currentRenderingStateProvider.CurrentState is { Session: { } session, RenderedDocument: SketchupDocument rendered } && rendered.Model.Equals(model))
                {
                    session.OnElementModified(model.Entities, proxyComponentDefinition);
                }
            });

            // Loading the file in the background can take the front from the model on macOS.
            if (OperatingSystem.IsMacOS() && !string.IsNullOrWhiteSpace(model.Path))
            {
                ActivateDocument(model.Path);
            }
        }).ContinueWith(task => _logger.LogException(task.Exception!), TaskContinuationOptions.OnlyOnFaulted);
    }
}
