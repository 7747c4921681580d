// Stand-in for the maker's macOS interop: bringing the host application to the front.
namespace Eltador;

public static class MacOsApplication
{
    /// <summary>Brings the host's window to the front. The stand-in host has no native window, so there is nothing to raise.</summary>
    public static void Activate()
    {
    }
}
