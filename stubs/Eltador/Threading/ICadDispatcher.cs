// Stand-in for the maker's threading library: runs work on the CAD host's thread.
namespace Eltador.Threading;

public interface ICadDispatcher
{
    Task InvokeAsync(Action action, DispatchSource source = DispatchSource.Remote);

    Task<T> InvokeAsync<T>(Func<T> func, DispatchSource source = DispatchSource.Remote);

    /// <summary>Runs the action on the host thread and completes once the events it queued were delivered.</summary>
    Task InvokeAndFlushAsync(ISynchronizedEventQueue queue, Action action, DispatchSource source = DispatchSource.Remote);

    Task<T> InvokeAndFlushAsync<T>(ISynchronizedEventQueue queue, Func<T> func, DispatchSource source = DispatchSource.Remote);
}
