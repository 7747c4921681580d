/*
 * Maps a custom object to a strategy by its runtime type. The strategy is resolved from the
 * service provider, and its Data is set to the object before it is returned.
 */
using System;
using Eltador.Bootstrapping;
using Eltador.Cad.CustomObjects;
namespace Eltador.Sketchup.Plugin.Tools
{
	public class CustomObjectStrategyFactory : ICustomObjectStrategyFactory
	{
		private readonly IServiceProvider _container;
		public CustomObjectStrategyFactory(IServiceProvider container)
		{
			_container = container;
		}
		
		public ICustomObjectStrategy CreateStrategy(CustomObject data)
		{
			switch (data)
			{
				// Cases are tested in order, so an object matching several cases gets the first
				// matching strategy.
				case SpotLight spotLight:
				{
					SpotLightStrategy strategy = _container.Resolve<SpotLightStrategy>();
					strategy.Data = spotLight;
					return strategy;
				}
				case IesLight iesLight:
				{
					IesLightStrategy strategy = _container.Resolve<IesLightStrategy>();
					strategy.Data = iesLight;
					return strategy;
				}
				case LinearLight linearLight:
				{
					LinearLightStrategy strategy = _container.Resolve<LinearLightStrategy>();
					strategy.Data = linearLight;
					return strategy;
				}
				case RectangularLight rectangularLight:
				{
					RectangularLightStrategy strategy = _container.Resolve<RectangularLightStrategy>();
					strategy.Data = rectangularLight;
					return strategy;
				}
				case DiskLight diskLight:
				{
					DiskLightStrategy strategy = _container.Resolve<DiskLightStrategy>();
					strategy.Data = diskLight;
					return strategy;
				}
				// Spherical lights are handled by PointLightStrategy.
				case SphericalLight sphericalLight:
				{
					PointLightStrategy strategy = _container.Resolve<PointLightStrategy>();
					strategy.Data = sphericalLight;
					return strategy;
				}
				case Sound sound:
				{
					SoundStrategy strategy = _container.Resolve<SoundStrategy>();
					strategy.Data = sound;
					return strategy;
				}
				// External documents get no strategy, and null is returned, so callers must allow
				// for null.
				case ExternalDocument:
					return null;
				// Any other type, and a null object, which matches no type pattern, throws
				// ArgumentOutOfRangeException.
				default:
					throw new ArgumentOutOfRangeException(nameof(data), data, null);
			}
		}
	}
}
