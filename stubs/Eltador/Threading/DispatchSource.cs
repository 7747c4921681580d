// Stand-in for the maker's threading library: who asked for dispatched work.
namespace Eltador.Threading;

public enum DispatchSource
{
    Remote,
    Local,
    Ui,
    Outdated,
}
