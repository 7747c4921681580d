// Stand-in for the maker's core library: awaitable raising of an event.
namespace Eltador;

public static class EventHandlerExtensions
{
    /// <summary>Calls each subscriber in turn; the task carries a subscriber's exception. No subscriber: done at once.</summary>
    public static Task InvokeAsync<TEventArgs>(this EventHandler<TEventArgs>? handler, object sender, TEventArgs args)
    {
        try
        {
            handler?.Invoke(sender, args);
            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            return Task.FromException(ex);
        }
    }
}
