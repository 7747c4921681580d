namespace Eltador.Sketchup.Plugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cad.Documents;
    using Eltador.Async;
    using Eltador.Threading;
    using Eltador.Sketchup.SketchupApi.Sketchup;
    using Core.Collections;

    public partial class SketchupDocuments : ISketchupDocuments, IAppObserver, IModelObserver
    {
        private readonly ISketchup _sketchup;
        private readonly ILogger _logger;
        private readonly ICadDispatcher _dispatcher;
        private readonly ISynchronizedEventQueue _eventQueue;

        /// <summary>
        /// Keyed by model so host callbacks can be mapped back to their document; a model is added
        /// once in CreateNewDocument and removed in CloseDocument.
        /// </summary>
        private readonly Dictionary<IModel, SketchupDocument> _openDocuments = new Dictionary<IModel, SketchupDocument>();

        private SketchupDocument _activeDocument;

        /// <summary>
        /// Init-only so it can be overridden at construction; the default reflects the running OS.
        /// </summary>
        public bool IsMacOS { get; init; } = OperatingSystem.IsMacOS();

        public ICadDocument ActiveDocument => _activeDocument;

        public ICadDocument[] GetAllDocuments()
        {
            return _openDocuments.Values.ToArray();
        }

        public SketchupDocuments(ISketchup sketchup, ILogger logger, ICadDispatcher dispatcher, ISynchronizedEventQueue eventQueue)
        {
            _sketchup = sketchup;
            _logger = logger;
            _dispatcher = dispatcher;
            _eventQueue = eventQueue;
            // Registered before any callback can arrive, so this instance receives OnNewModel,
            // OnOpenModel, OnActivateModel and OnQuit from the host.
            _sketchup.AddObserver(this);

            if (IsMacOS)
            {
                // Polls once per second for closed models on macOS.
                _sketchup.RegisterTimer(CheckClosedDocuments, TimeSpan.FromSeconds(1));
            }
        }

        public event EventHandler<ActiveDocumentChangedEventArgs> ActiveDocumentChanged;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpening;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosing;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;
        public event EventHandler<DocumentRenamedEventArgs> DocumentRenamed;
        public event EventHandler<DocumentAccessChangedEventArgs> DocumentAccessChanged;

        /// <summary>
        /// The newModel event is fired *after* a new model is created and became valid in Sketchup.
        /// The new model however is not initially active, because we are only opening the new model in the background.
        /// </summary>
        public void OnNewModel(IModel model)
        {
            _logger.LogDebug($"OnNewModel {model}: {model?.Path}");
            CheckModelAndOpenNew(model);
        }

        /// <summary>
        /// The openModel event is fired *before* a model is opened and "becomes" valid in SketchUp.
        /// </summary>
        public void OnOpenModel(IModel model)
        {
            _logger.LogDebug($"OnOpenModel {model}: {model?.Path}");
            CheckModelAndOpenNew(model);
        }

        public void OnActivateModel(IModel model)
        {
            _logger.LogDebug($"OnActivateModel {model}: {model?.Path}");
            CheckModelAndOpenNew(model);
        }

        public void CheckClosedDocuments()
        {
            // Nothing to check until some document has become active, and the check runs only on
            // macOS.
            if (!IsMacOS || _activeDocument == null)
            {
                return;
            }

            var eventQueue = CloseDocuments();

            // No document was closed, so the active document is left alone and no events are
            // raised.
            if (eventQueue.Count == 0)
            {
                return;
            }

            // With no active model in the host, the active-changed event is queued first so
            // listeners hear the active document went away before the close events.
            if (_sketchup.ActiveModel == null)
            {
                // The args are left with no ActiveDocument set, which signals that no document is
                // active.
                eventQueue.Insert(0, new ActiveDocumentChangedEventArgs());
                _activeDocument = null;
            }

            FireEvents(eventQueue);
        }

        private void CreateNewDocument(IModel model, List<EventArgs> eventQueue)
        {
            _logger.LogDebug("Create new Document");
            model.AddObserver(this);
            var document = new SketchupDocument(model);
            document.Update(model);
            // Add throws on a model already present, so the same model must not be created twice.
            _openDocuments.Add(model, document);

            var isActive = Equals(_sketchup.ActiveModel, model);

            // The opened event is queued before the active-changed event, so listeners see the
            // document exist before it becomes active.
            eventQueue.Add(new DocumentOpenedEventArgs() { Document = document });

            if (isActive)
            {
                _activeDocument = document;
                eventQueue.Add(new ActiveDocumentChangedEventArgs() { ActiveDocument = document });
            }

            FireEvents(eventQueue);
        }

        /// <summary>
        /// Closes documents and returns the events as a list so you can decide when to raise events.
        /// </summary>
        private List<EventArgs> CloseDocuments()
        {
            var eventQueue = new List<EventArgs>();

            // This loop removes entries from _openDocuments as it goes, which breaks a Dictionary
            // enumeration once anything is removed.
            foreach (var document in _openDocuments.Values)
            {
                // On macOS only models the host has invalidated are closed; elsewhere every open
                // document is closed.
                if (IsMacOS && document.Model.IsValid)
                {
                    continue;
                }

                var eventClosed = CloseDocument(document);
                eventQueue.Add(eventClosed);
            }

            return eventQueue;
        }

        private EventArgs CloseDocument(SketchupDocument document)
        {
            // The args are built before Close so they carry the document as it was while still
            // open.
            var eventClosed = new DocumentClosedEventArgs { Document = document };
            document.Close();
            _openDocuments.Remove(document.Model);
            return eventClosed;
        }

        public void OnQuit()
        {
            _logger.LogDebug("SketchUp Quit");
            var eventQueue = new List<EventArgs>();
            // Copied before raising events so handlers cannot change the set being walked.
            var documents = _openDocuments.Values.ToArray();
            _activeDocument = null;

            // Active-changed comes first so no listener treats a closing document as still active.
            eventQueue.Add(new ActiveDocumentChangedEventArgs() { ActiveDocument = null });

            foreach (var document in documents)
            {
                eventQueue.Add(new DocumentClosedEventArgs { Document = document });
            }

            FireEvents(eventQueue);
            // The queue is sealed after the final events, so nothing can be queued after quit.
            _eventQueue.CompleteAdding();
        }

        /// <summary>
        /// In order for external tools to see a new Document starting to open, e.g. Eltador, or an external tool to block the opening of a Document
        /// we need to raise the Document closing and opening events synchronously, allowing the plugins to act to them.
        /// </summary>
        private void FireEvents(IReadOnlyCollection<EventArgs> eventQueue)
        {
            // All early events run before any queued event, so every Closing or Opening handler
            // finishes before the matching Closed or Opened is dispatched.
            RaiseEarlyEvents(eventQueue);
            RaiseEvents(eventQueue);
        }

        /// <summary>
        /// The document opening and closing events are raised synchronized because it matters to the rest of the system
        /// that they occur in an orderly fashion.  Delaying them and firing them from the event queue will introduce race conditions that will cause plugins to crash.
        /// </summary>
        private void RaiseEarlyEvents(IEnumerable<EventArgs> events)
        {
            foreach (var eventArgs in events)
            {
                switch (eventArgs)
                {
                    case DocumentClosedEventArgs args:
                        _logger.LogDebug("Create new Document - Document closing");
                        // Raised synchronously on the calling thread; exceptions from handlers are
                        // caught and logged so one handler cannot stop the rest.
                        DocumentClosing.InvokeAndCatch(this, args, _logger);
                        break;
                    case DocumentOpenedEventArgs args:
                        _logger.LogDebug("Create new Document - Document opening");
                        DocumentOpening.InvokeAndCatch(this, args, _logger);
                        break;
                }
            }
        }

        private void RaiseEvents(IEnumerable<EventArgs> events)
        {
            foreach (var eventArgs in events)
            {
                // ActiveDocumentChangedEventArgs has no early counterpart and is only ever
                // dispatched through the queue.
                switch (eventArgs)
                {
                    case DocumentClosedEventArgs args:
                        _logger.LogDebug("Create new Document - Document closed");
                        // Handed to the synchronized queue in list order, so listeners see the
                        // same order as the early events.
                        _eventQueue.Invoke(DocumentClosed, this, args);
                        break;
                    case DocumentOpenedEventArgs args:
                        _logger.LogDebug("Create new Document - Document opened");
                        _eventQueue.Invoke(DocumentOpened, this, args);
                        break;
                    case ActiveDocumentChangedEventArgs args:
                        _logger.LogDebug("Create new Document - Document changed");
                        _eventQueue.Invoke(ActiveDocumentChanged, this, args);
                        break;
                }
            }
        }

        public void OnActivePathChanged(IModel model)
        {
        }

        public void OnPreSaveModel(IModel model)
        {
            _logger.LogDebug($"PreSaveModel {model}: {model.Path}");
        }

        public void OnTransactionAbort(IModel model)
        {
        }

        public void OnTransactionCommit(IModel model)
        {
        }

        public void OnTransactionEmpty(IModel model)
        {
        }

        public void OnTransactionRedo(IModel model)
        {
        }

        public void OnTransactionStart(IModel model)
        {
        }

        public void OnTransactionUndo(IModel model)
        {
        }

        public SketchupDocument GetDocument(IModel model)
        {
            // The indexer throws when the model has no open document; callers must pass a model
            // that is tracked.
            return _openDocuments[model];
        }
    }
}
