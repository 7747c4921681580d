/*
 * Returns a material's display name, appending the texture file name for textured materials named
 * "Image…" whose name matches; any exception falls back.
 */
using Eltador.Sketchup.SketchupApi.Sketchup;
using System.IO;

namespace Eltador.Sketchup.Plugin
{
    public static class IMaterialExtensions
    {
        public static string GetProperDisplayName(this IMaterial _material)
        {
            if (_material.DisplayName.StartsWith("Image"))
            {
                try
                {
                    if (_material.MaterialType == MaterialType.Textured && _material.Name == _material.DisplayName)
                    {
                        // For example, a display name of "Image" with a texture at ".../wood.jpg"
                        // yields "Image wood.jpg".
                        var ImageFileName = Path.GetFileName(_material.Texture.FileName);
                        return _material.DisplayName + " " + ImageFileName;
                    }
                }
                catch
                {
                    // do nothing, just fallback
                }
            }

            return _material.DisplayName;
        }
    }
}
