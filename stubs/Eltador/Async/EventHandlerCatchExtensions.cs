// Stand-in for the maker's async library: raising an event so that a failing subscriber does not stop the others.
namespace Eltador.Async;

public static class EventHandlerCatchExtensions
{
    public static void InvokeAndCatch<TEventArgs>(this EventHandler<TEventArgs>? handler, object sender, TEventArgs args, ILogger logger)
    {
        if (handler == null)
            return;
        foreach (EventHandler<TEventArgs> subscriber in handler.GetInvocationList())
        {
            try
            {
                subscriber(sender, args);
            }
            catch (Exception ex)
            {
                logger.LogException(ex, $"Event handler {subscriber.Method.Name} failed");
            }
        }
    }
}
