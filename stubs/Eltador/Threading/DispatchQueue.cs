// Stand-in for the maker's threading library: work waiting for the host thread.
using System.Collections.Concurrent;

namespace Eltador.Threading;

public class DispatchQueue
{
    private readonly ConcurrentQueue<Action> _work = new();
    private readonly ILogger _logger;

    public DispatchQueue(ILogger logger)
    {
        _logger = logger;
    }

    public void Enqueue(Action work) => _work.Enqueue(work);

    /// <summary>Runs the work queued so far, in order; work queued meanwhile waits for the next call.</summary>
    public void RunPending()
    {
        for (var count = _work.Count; count > 0 && _work.TryDequeue(out var work); count--)
        {
            try
            {
                work();
            }
            catch (Exception ex)
            {
                _logger.LogException(ex, "Dispatched work failed");
            }
        }
    }
}
