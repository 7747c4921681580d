/*
 * Builds a Cad camera from a SketchUp camera together with its view.
 */
using Eltador.Cad.Views;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export
{
	public interface ISketchupViewParser
	{
		Camera ParseCamera(ICamera camera, IView view);
	}
}
