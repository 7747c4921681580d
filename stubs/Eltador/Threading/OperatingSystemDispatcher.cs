// Stand-in for the maker's threading library: the operating system's UI-thread dispatcher. With DispatchMode.Cad
// the host's own timer drives the work, so nothing of it is used.
namespace Eltador.Threading;

public class OperatingSystemDispatcher : IOperatingSystemDispatcher
{
}
