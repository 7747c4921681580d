/*
 * The Cad views collection, extended to return the view for a SketchUp page.
 */
using Eltador.Cad.Views;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.SceneManagement
{
	public interface ISketchupViews : ICadViews
	{
		ISketchupView Get(IPage page);
	}
}
