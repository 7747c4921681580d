// Stand-in for the maker's core library: base class implementing the dispose pattern.
namespace Eltador;

public abstract class Disposable : IDisposable
{
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
}
