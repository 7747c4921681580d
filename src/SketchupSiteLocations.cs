/*
 * Reads a document's site location on the CAD dispatcher: the geolocation parsed from the model's
 * shadow info and a ground elevation in metres.
 */
using System.Linq;
using System.Threading.Tasks;
using Eltador.Cad.Documents;
using Eltador.Cad.SiteLocations;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Threading;
using Eltador.Sketchup.SketchupApi.Sketchup;
namespace Eltador.Sketchup.Plugin
{
	public class SketchupSiteLocations : ICadSiteLocations
	{
		private readonly ICadDispatcher _dispatcher;
		private readonly SketchupShadowInfoParser _shadowInfoParser;
		
		public SketchupSiteLocations(ICadDispatcher dispatcher, SketchupShadowInfoParser shadowInfoParser)
		{
			_dispatcher = dispatcher;
			_shadowInfoParser = shadowInfoParser;
		}
		
		public Task<SiteLocation> GetSiteLocationAsync(ICadDocument document)
		{
			return _dispatcher.InvokeAsync(delegate
			{
				SketchupDocument sketchupDocument = (SketchupDocument)document;
				sketchupDocument.VerifyAccess();
				IModel model = sketchupDocument.Model;
				// Models without georeferencing get a default SiteLocation, and no elevation is
				// computed.
				if (!model.IsGeoreferenced)
				{
					return new SiteLocation();
				}
				// Elements on the Location Snapshot and Location Terrain layers are excluded, so
				// that imported location geometry does not set the ground level.
				var badLayers = model.Layers.GetAllLayers().Where(x => x.Name is "Location Snapshot" or "Location Terrain").Select(x => x.Id).ToList();
				// The elevation is the smallest Bounds.Item1 z among the visible top-level drawing
				// elements on the remaining layers, or 0 if there are none.
				double elevation = model.Entities.ToArray().OfType<IDrawingElement>().Where(x => x.IsVisible && !badLayers.Contains(x.Layer.Id)).Select(x => x.Bounds.Item1.z).DefaultIfEmpty(0).Min();
				// 0.0254 is metres per inch, so a raw elevation of 100 becomes 2.54.
				return new SiteLocation
				{
					GeoLocation = _shadowInfoParser.ParseGeoLocation(model.ShadowInfo),
					Elevation = 0.0254 * elevation
				};
			});
		}
	}
}
