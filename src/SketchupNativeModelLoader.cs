/*
 * Loads a SketchUp model from a file path by wrapping it in a native model object.
 */
using Eltador.Sketchup.SketchupApi.NativeImpl;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin
{
    public class SketchupNativeModelLoader : ISketchupNativeModelLoader
    {
        public IModel LoadModel(string filePath)
        {
            return new NativeSketchupModel(filePath);
        }
    }
}
