/*
 * Creates an external document file observer for a given SketchUp document.
 */
namespace Eltador.Sketchup.Plugin.Observers
{
	public interface IExternalDocumentFileObserverFactory
	{
		IExternalDocumentFileObserver CreateExternalDocumentFileObserver(SketchupDocument document);
	}
}
