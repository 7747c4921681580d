/*
 * Ties external document file observers to the document lifecycle and holds one observer for each
 * open document. When a document starts opening, the factory creates an initialized observer,
 * which is stored under that document; Dictionary.Add throws if the same document is already
 * present. On closing, the observer is uninitialized and removed, but only when the model is still
 * valid and an entry exists. Otherwise the method returns early and leaves the map as it is.
 */
using System.Collections.Generic;
using Eltador.Cad.Documents;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Observers;

public class ExternalDocumentFileObservers
{
    private readonly IExternalDocumentFileObserverFactory _externalDocumentFileObserverFactory;
    private readonly Dictionary<SketchupDocument, IExternalDocumentFileObserver> _modelToExternalDocumentFileObserver = [];

    public ExternalDocumentFileObservers(ISketchupDocuments documents, IExternalDocumentFileObserverFactory externalDocumentFileObserverFactory)
    {
        _externalDocumentFileObserverFactory = externalDocumentFileObserverFactory;

        documents.DocumentOpening += OnDocumentOpening;
        documents.DocumentClosing += OnDocumentClosing;
    }

    private void OnDocumentOpening(object? sender, DocumentOpenedEventArgs e)
    {
        SketchupDocument sketchupDocument = (SketchupDocument)e.Document;
        IExternalDocumentFileObserver documentFileObserver =
            _externalDocumentFileObserverFactory.CreateExternalDocumentFileObserver(sketchupDocument);
        _modelToExternalDocumentFileObserver.Add(sketchupDocument, documentFileObserver);
    }

    private void OnDocumentClosing(object? sender, DocumentClosedEventArgs e)
    {
        SketchupDocument document = (SketchupDocument)e.Document;
        if(!document.Model.IsValid)
        {
            return;
        }

        if(!_modelToExternalDocumentFileObserver.TryGetValue(document, out IExternalDocumentFileObserver? documentFileObserver))
        {
            return;
        }

        documentFileObserver.Uninitialize();
        _modelToExternalDocumentFileObserver.Remove(document);
    }
}
