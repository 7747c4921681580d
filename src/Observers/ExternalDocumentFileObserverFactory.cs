/*
 * Resolves an ExternalDocumentFileObserver from the service container and initializes it with the
 * document's model before returning it, so callers receive an observer that is already registered
 * on the model.
 */
using System;
using Eltador.Bootstrapping;

namespace Eltador.Sketchup.Plugin.Observers;

public class ExternalDocumentFileObserverFactory(IServiceProvider container) : IExternalDocumentFileObserverFactory
{
    private readonly IServiceProvider _container = container;

    public IExternalDocumentFileObserver CreateExternalDocumentFileObserver(SketchupDocument document)
    {
        ExternalDocumentFileObserver fileObserver = _container.Resolve<ExternalDocumentFileObserver>();
        fileObserver.Initialize(document.Model);
        return fileObserver;
    }
}
