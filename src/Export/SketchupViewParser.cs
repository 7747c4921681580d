/*
 * Converts a host camera by the plugin's world transformation; points use w 1 and the up direction
 * w 0, so translation leaves up unchanged before it is normalized.
 */
using Eltador.Cad.Views;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Export;

public class SketchupViewParser : ISketchupViewParser
{
    public Camera ParseCamera(ICamera camera, IView view)
    {
        var world = SketchupGeometryParser.WorldTransformation;
        var up = (world * new dvec4(camera.Up, 0)).xyz;
        return new Camera
        {
            Position = (world * new dvec4(camera.Eye, 1)).xyz,
            Target = (world * new dvec4(camera.Target, 1)).xyz,
            Up = up / up.Length,
            IsPerspective = camera.Perspective,
            FieldOfView = camera.FieldOfView,
            OrthographicHeight = camera.Height * 0.0254,
            AspectRatio = view.ViewportHeight > 0 ? (double)view.ViewportWidth / view.ViewportHeight : 1
        };
    }
}
