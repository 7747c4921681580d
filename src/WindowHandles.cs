/*
 * Holds a settable native handle for the process's main window.
 */
using System;
namespace Eltador.Sketchup.Plugin
{
	public class WindowHandles
	{
		public IntPtr ProcessMainWindowHandle { get; set; }
	}
}
