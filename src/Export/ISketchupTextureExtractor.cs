/*
 * Builds a bitmap texture source from a SketchUp texture.
 */
using Eltador.Cad.Materials;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export
{
	public interface ISketchupTextureExtractor
	{
		BitmapTextureSource ExtractTexture(ITexture texture);
	}
}
