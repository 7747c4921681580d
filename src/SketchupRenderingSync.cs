/*
 * Starts a live rendering session for the active SketchUp document, and passes start-renderer and
 * document-panel requests on to subscribers as async events. ExportAndStartLiveSyncAsync runs its
 * work through the CAD dispatcher and flushes the synchronized event queue. It wraps the viewport
 * so it shares that same queue, then creates the session through the factory. Disposal of the
 * session is tied to the cancellation token before the session is initialized with the document.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Eltador.Cad.Documents;
using Eltador.Cad.RenderingSync;
using Eltador.Cad.Views;
using Eltador.Threading;
namespace Eltador.Sketchup.Plugin
{
	public class SketchupRenderingSync : ICadRenderingSync
	{
		private readonly ICadDispatcher _dispatcher;
		private readonly SketchupRenderingSessionFactory _renderingSessionFactory;
		private readonly ICadDocuments _documents;
		private readonly ISynchronizedEventQueue _eventQueue;
		private readonly ILogger _logger;
		public SketchupRenderingSync(ICadDispatcher dispatcher, SketchupRenderingSessionFactory renderingSessionFactory, ICadDocuments documents, ISynchronizedEventQueue eventQueue, ILogger logger)
		{
			_dispatcher = dispatcher;
			_renderingSessionFactory = renderingSessionFactory;
			_documents = documents;
			_eventQueue = eventQueue;
			_logger = logger;
		}
		public event EventHandler<AsyncEventArgs> StartRendererRequested;
		public event EventHandler<AsyncEventArgs> OpenDocumentPanelRequested;
		public async Task<ICadRenderingSession> ExportAndStartLiveSyncAsync(ILiveViewport viewport, CancellationToken cancellationToken)
		{
			return await _dispatcher.InvokeAndFlushAsync(_eventQueue, delegate
			{
				// The cast assumes the active document is a SketchupDocument; any other document
				// type throws InvalidCastException.
				SketchupDocument document = (SketchupDocument)_documents.ActiveDocument;
				document.VerifyAccess();
				SynchronizedLiveViewport liveViewport = new SynchronizedLiveViewport(viewport, _eventQueue);
				SketchupRenderingSession session = _renderingSessionFactory.CreateRenderingSession(liveViewport, cancellationToken);
				// Registering before Initialize means a cancellation at any later point disposes
				// the session. If the token is already cancelled, Register runs the callback at
				// once, so the session is disposed before Initialize is called.
				cancellationToken.Register(delegate
				{
					session.Dispose();
				});
				session.Initialize(document);
				return session;
			});
		}
		/// <summary>
		/// Completes at once and ignores the view, so no view is preselected.
		/// </summary>
		public Task PreselectViewForNextStartAsync(ICadView view)
		{
			return Task.FromResult(0);
		}
		public async Task RequestStartRendererAsync()
		{
			await StartRendererRequested.InvokeAsync(this, new AsyncEventArgs());
		}
		public async Task RequestOpenDocumentPanelAsync()
		{
			await OpenDocumentPanelRequested.InvokeAsync(this, new AsyncEventArgs());
		}
	}
}
