// Stand-in for the maker's threading library: how a dispatcher reaches its host thread.
namespace Eltador.Threading;

public enum DispatchMode
{
    /// <summary>The CAD host calls <see cref="CadDispatcher.Dispatch"/> on its thread (e.g. from a timer).</summary>
    Cad,
}
