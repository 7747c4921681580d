// Stand-in for the renderer's CAD interface library: the host environment.
namespace Eltador.Cad;

public interface ICadEnvironment
{
    HostCad HostCad { get; }
    string HostBrandName { get; }
    string HostVersion { get; }
    nint GetHostWindowHandle();
    Task SetEltadorVersionAsync(string version);
}
