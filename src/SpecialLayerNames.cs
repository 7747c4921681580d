/*
 * Layer name constants for the geo-location terrain and snapshot layers.
 */
namespace Eltador.Sketchup.Plugin
{
	public static class SpecialLayerNames
	{
		public const string GeoLocationTerrain = "Location Terrain";
		public const string GeoLocationSnapshot = "Location Snapshot";
	}
}
