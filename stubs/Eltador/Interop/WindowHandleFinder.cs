// Stand-in for the maker's interop library: finds the host process's main window.
using System.Diagnostics;

namespace Eltador.Interop;

public static class WindowHandleFinder
{
    public static IntPtr GetMainWindowHandle()
    {
        using var process = Process.GetCurrentProcess();
        return process.MainWindowHandle;
    }
}
