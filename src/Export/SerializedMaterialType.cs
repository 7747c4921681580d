/*
 * Serializable material types; the explicit numbers keep stored values stable if members are
 * reordered.
 */
using System;

namespace Eltador.Sketchup.Plugin.Export
{
	[Serializable]
	public enum SerializedMaterialType
	{
		GENERIC = 0,
		GRASS = 1,
		WATER = 2,
		FOLIAGE = 3,
		CLEARCOAT = 4,
		CARPET = 5,
		SELF_ILLUMINATED = 6
	}
}
