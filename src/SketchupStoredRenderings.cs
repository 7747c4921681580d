/*
 * Declares the screenshot request event. StoreScreenshotAsync returns an already completed task
 * and ignores the document, view name and file name it is given.
 */
using System;
using System.Threading.Tasks;
using Eltador.Cad;
using Eltador.Cad.Documents;
using Eltador.Cad.RenderingSync;
namespace Eltador.Sketchup.Plugin
{
	public class SketchupStoredRenderings : ICadStoredRenderings
	{
		public event EventHandler<TakeScreenshotRequestEventArgs> TakeScreenshotRequested;
		
		public Task StoreScreenshotAsync(ICadDocument targetDocument, string viewName, string sourceFilename)
		{
			return Task.FromResult(0);
		}
	}
}
