/*
 * Raises OpenGeneralSettingsDialogRequested when asked to open the general settings dialog, and
 * awaits the task InvokeAsync returns.
 */
using System;
using System.Threading.Tasks;
using Eltador.Cad;
namespace Eltador.Sketchup.Plugin
{
	public class SketchupSettings : ICadSettings
	{
		public event EventHandler<AsyncEventArgs> OpenGeneralSettingsDialogRequested;
		public async Task RequestOpenGeneralSettingsDialogAsync()
		{
			await OpenGeneralSettingsDialogRequested.InvokeAsync(this, new AsyncEventArgs());
		}
	}
}
