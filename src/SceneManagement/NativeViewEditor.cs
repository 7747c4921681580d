using Eltador.Cad.Views;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.UnitConversion;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.SceneManagement;

/// <summary>
/// Creates pages (scenes) in SketchUp from the renderer's viewport snapshots.
/// </summary>
public class NativeViewEditor
{
    /// <summary>
    /// Sets the active view to the snapshot's camera (and the shadow time to its sun, when given),
    /// then adds a page, which captures both as SketchUp's pages do.
    /// </summary>
    public void CreateNativeView(IModel model, string viewName, Camera camera, SunPosition? sunPosition)
    {
        // Renderer meters with Y up back to SketchUp inches with Z up.
        var toSketchup = SketchupGeometryParser.WorldTransformationInverse;
        var eye = (toSketchup * new dvec4(camera.Position, 1)).xyz;
        var target = (toSketchup * new dvec4(camera.Target, 1)).xyz;
        var up = (toSketchup * new dvec4(camera.Up, 0)).xyz;

        var viewCamera = model.ActiveView.Camera;
        viewCamera.Set(eye, target, up / up.Length);
        viewCamera.Perspective = camera.IsPerspective;
        if (camera.IsPerspective)
        {
            viewCamera.FieldOfView = camera.FieldOfView;
        }
        else
        {
            viewCamera.Height = LengthUnitConverter.MeterToInch(camera.OrthographicHeight);
        }

        if (sunPosition is PlaceAndTimeSunPosition placeAndTime)
        {
            model.ShadowInfo.Time = placeAndTime.Time;
        }

        model.Pages.Add(viewName);
    }
}
