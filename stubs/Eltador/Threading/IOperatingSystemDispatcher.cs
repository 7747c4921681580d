// Stand-in for the maker's threading library: the operating system's UI-thread dispatcher.
namespace Eltador.Threading;

public interface IOperatingSystemDispatcher
{
}
