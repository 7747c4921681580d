// Stand-in for the maker's threading library: one background worker delivers the queued events in order.
using System.Collections.Concurrent;

namespace Eltador.Threading;

public class SynchronizedEventQueue : ISynchronizedEventQueue
{
    private readonly BlockingCollection<Action> _items = new();
    private readonly TaskCompletionSource _finished = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly ILogger _logger;

    public SynchronizedEventQueue(ILogger logger)
    {
        _logger = logger;
        new Thread(Run) { IsBackground = true, Name = nameof(SynchronizedEventQueue) }.Start();
    }

    public void Invoke<TEventArgs>(EventHandler<TEventArgs>? handler, object sender, TEventArgs args)
    {
        Enqueue(() => handler?.Invoke(sender, args));
    }

    public void Enqueue(Action action)
    {
        lock (_items)
        {
            if (!_items.IsAddingCompleted)
                _items.Add(action);
        }
    }

    public Task FlushAsync()
    {
        var flushed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        lock (_items)
        {
            if (_items.IsAddingCompleted)
                return _finished.Task;
            _items.Add(flushed.SetResult);
        }
        return flushed.Task;
    }

    public void CompleteAdding()
    {
        lock (_items)
            _items.CompleteAdding();
    }

    private void Run()
    {
        foreach (var item in _items.GetConsumingEnumerable())
        {
            try
            {
                item();
            }
            catch (Exception ex)
            {
                _logger.LogException(ex, "Event handler failed");
            }
        }
        _finished.SetResult();
    }
}
