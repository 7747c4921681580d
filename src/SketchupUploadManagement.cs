/*
 * Raises OpenUploadManagementDialogRequested when asked to open the upload management dialog, and
 * awaits the task InvokeAsync returns for it.
 */
using System;
using System.Threading.Tasks;
using Eltador.Cad;
namespace Eltador.Sketchup.Plugin
{
	public class SketchupUploadManagement : ICadUploadManagement
	{
		public event EventHandler<AsyncEventArgs> OpenUploadManagementDialogRequested;
		public async Task RequestOpenUploadManagementDialogAsync()
		{
			await OpenUploadManagementDialogRequested.InvokeAsync(this, new AsyncEventArgs());
		}
	}
}
