/*
 * Reads the sun position and the geographic location from a SketchUp shadow info.
 */
using Eltador.Cad;
using Eltador.Cad.Views;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export
{
	public interface ISketchupShadowInfoParser
	{
		PlaceAndTimeSunPosition ParseSunPosition(IShadowInfo shadowInfo);
		GeoLocation ParseGeoLocation(IShadowInfo shadowInfo);
	}
}
