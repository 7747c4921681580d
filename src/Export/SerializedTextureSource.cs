using System;

namespace Eltador.Sketchup.Plugin.Export
{
	/// <summary> Variables for serializedTextureSource enum. </summary>
	[Serializable]
	public enum SerializedTextureSource
	{
		/// <summary>
		/// The numeric values are stored with serialized data and must stay fixed.
		/// </summary>
		SKETCHUP = 0,

		/// <summary> Absolute path. </summary>
		TEXTURE_PATH_ABSOLUTE = 1,
	}
}
