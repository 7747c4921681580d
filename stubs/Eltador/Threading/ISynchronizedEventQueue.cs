// Stand-in for the maker's threading library: events delivered in order, off the host thread.
namespace Eltador.Threading;

public interface ISynchronizedEventQueue
{
    /// <summary>Queues raising <paramref name="handler"/> (the subscribers at the time of the call).</summary>
    void Invoke<TEventArgs>(EventHandler<TEventArgs>? handler, object sender, TEventArgs args);

    /// <summary>Queues an action, delivered in order with the events.</summary>
    void Enqueue(Action action);

    /// <summary>Completes when everything queued before the call was delivered.</summary>
    Task FlushAsync();

    /// <summary>Seals the queue: later items are dropped; the items queued so far are still delivered.</summary>
    void CompleteAdding();
}
