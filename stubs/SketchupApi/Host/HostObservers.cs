// Stand-in for the SketchUp host: the observers of one kind attached to one object. They are called in reverse order of attachment, as
// SketchUp does; an exception from an observer is printed and swallowed, as SketchUp's Ruby console does.
namespace Eltador.Sketchup.SketchupApi.Host;

public class HostObservers<T> where T : class
{
    private readonly List<T> _items = new();

    /// <summary>Adds the observer at the end; one already attached stays where it is.</summary>
    public bool Add(T observer)
    {
        if (_items.Contains(observer))
            return false;
        _items.Add(observer);
        return true;
    }

    public bool Remove(T observer) => _items.Remove(observer);

    public void Notify(Action<T> call)
    {
        foreach (var observer in _items.ToArray().Reverse())
        {
            try
            {
                call(observer);
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine($"[sketchup] error in {typeof(T).Name} {observer.GetType().Name}: {exception}");
            }
        }
    }
}
