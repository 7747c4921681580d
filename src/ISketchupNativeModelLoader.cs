/*
 * Loads a SketchUp model from the given file path.
 */
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin
{
	public interface ISketchupNativeModelLoader
	{
		IModel LoadModel(string filePath);
	}
}
