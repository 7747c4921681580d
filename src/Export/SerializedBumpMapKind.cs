/*
 * Serializable bump map kinds; the explicit numbers keep stored values stable if members are
 * reordered.
 */
using System;

namespace Eltador.Sketchup.Plugin.Export
{
	[Serializable]
	public enum SerializedBumpMapKind
	{
		UNDEFINED = 0,
		BUMP = 1,
		NORMAL = 2,
		DISPLACEMENT = 3
	}
}
