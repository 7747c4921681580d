/*
 * A Cad view tied to a SketchUp page, with an access check.
 */
using Eltador.Cad.Views;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.SceneManagement
{
	public interface ISketchupView : ICadView
	{
		IPage Page { get; }

		void VerifyAccess();
	}
}
