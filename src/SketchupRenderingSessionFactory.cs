/*
 * Resolves a new rendering session from the service provider. The given live viewport and
 * cancellation token are passed as dependency overrides, so each session gets the caller's values
 * instead of registered ones.
 */
using System;
using System.Threading;
using Eltador.Bootstrapping;
namespace Eltador.Sketchup.Plugin
{
	public class SketchupRenderingSessionFactory
	{
		private readonly IServiceProvider _container;
		public SketchupRenderingSessionFactory(IServiceProvider container)
		{
			_container = container;
		}
		public SketchupRenderingSession CreateRenderingSession(ISynchronizedLiveViewport liveViewport, CancellationToken cancellationToken)
		{
			return _container.Resolve<SketchupRenderingSession>(DependencyOverride.Create(liveViewport), DependencyOverride.Create(cancellationToken));
		}
	}
}
