// Stand-in for the maker's threading library: a dispatcher whose host thread runs queued work when Dispatch() is called.
namespace Eltador.Threading;

public class CadDispatcher : ICadDispatcher
{
    private readonly DispatchQueue _queue;
    private Thread _hostThread;

    public CadDispatcher(IOperatingSystemDispatcher internalDispatcher, DispatchMode mode, DispatchQueue queue, ILogger logger)
    {
        _queue = queue;
        _hostThread = Thread.CurrentThread;
    }

    /// <summary>Called on the host thread: makes it the host thread and runs the queued work.</summary>
    public void Dispatch()
    {
        _hostThread = Thread.CurrentThread;
        _queue.RunPending();
    }

    public Task InvokeAsync(Action action, DispatchSource source = DispatchSource.Remote)
    {
        return InvokeAsync(() =>
        {
            action();
            return true;
        }, source);
    }

    /// <summary>Runs inline on the host thread, else queues the work for the next <see cref="Dispatch"/>.</summary>
    public Task<T> InvokeAsync<T>(Func<T> func, DispatchSource source = DispatchSource.Remote)
    {
        if (Thread.CurrentThread == _hostThread)
        {
            try
            {
                return Task.FromResult(func());
            }
            catch (Exception ex)
            {
                return Task.FromException<T>(ex);
            }
        }

        var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        _queue.Enqueue(() =>
        {
            try
            {
                completion.SetResult(func());
            }
            catch (Exception ex)
            {
                completion.SetException(ex);
            }
        });
        return completion.Task;
    }

    public async Task InvokeAndFlushAsync(ISynchronizedEventQueue queue, Action action, DispatchSource source = DispatchSource.Remote)
    {
        await InvokeAsync(action, source);
        await queue.FlushAsync();
    }

    public async Task<T> InvokeAndFlushAsync<T>(ISynchronizedEventQueue queue, Func<T> func, DispatchSource source = DispatchSource.Remote)
    {
        var result = await InvokeAsync(func, source);
        await queue.FlushAsync();
        return result;
    }
}
