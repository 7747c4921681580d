/*
 * Holds the name of the temporary page used for batch rendering.
 */
namespace Eltador.Sketchup.Plugin.SceneManagement
{
	public static class SketchupBatchRenderer
	{
		public const string TemporaryPageName = "__Eltador_BatchRendering_Page";
	}
}
