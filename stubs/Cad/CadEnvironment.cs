// Stand-in for the renderer's CAD interface library: base of a host environment.
using Eltador.Threading;

namespace Eltador.Cad;

public abstract class CadEnvironment : ICadEnvironment
{
    protected CadEnvironment(ICadDispatcher dispatcher, ILogger logger)
    {
        Dispatcher = dispatcher;
    }

    protected ICadDispatcher Dispatcher { get; }
    public abstract HostCad HostCad { get; }
    public abstract string HostBrandName { get; }
    public abstract string HostVersion { get; }
    public abstract nint GetHostWindowHandle();
    public abstract Task SetEltadorVersionAsync(string version);
}
