using Eltador.Cad.Documents;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin
{
    public partial class SketchupDocuments
    {
        /// <summary>
        /// A model without a document becomes a new document; outside macOS SketchUp holds one model
        /// at a time, so the documents open before are closed first. A known model that is the
        /// host's active model becomes the active document.
        /// </summary>
        private void CheckModelAndOpenNew(IModel model)
        {
            if (model == null)
            {
                return;
            }

            var isActive = Equals(_sketchup.ActiveModel, model);
            if (_openDocuments.TryGetValue(model, out var document))
            {
                if (isActive && document != _activeDocument)
                {
                    _activeDocument = document;
                    FireEvents(new List<EventArgs> { new ActiveDocumentChangedEventArgs { ActiveDocument = document } });
                }

                return;
            }

            var eventQueue = IsMacOS ? new List<EventArgs>() : CloseDocuments();

            // The closed active document is let go at once when the new model does not take its
            // place, as CheckClosedDocuments does.
            if (_activeDocument is { IsClosed: true } && !isActive)
            {
                eventQueue.Insert(0, new ActiveDocumentChangedEventArgs());
                _activeDocument = null;
            }

            CreateNewDocument(model, eventQueue);
        }

        /// <summary>
        /// A save under another name or path renames the document.
        /// </summary>
        public void OnPostSaveModel(IModel model)
        {
            _logger.LogDebug($"PostSaveModel {model}: {model.Path}");
            if (!_openDocuments.TryGetValue(model, out var document))
            {
                return;
            }

            var (name, filepath) = (document.Name, document.Filepath);
            document.Update(model);
            if (name != document.Name || filepath != document.Filepath)
            {
                _eventQueue.Invoke(DocumentRenamed, this, new DocumentRenamedEventArgs { Document = document });
            }
        }
    }
}
