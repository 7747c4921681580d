// Stand-in for the maker's execution library: how to start the renderer process. No member of it is used.
namespace Eltador.Execution;

public class EltadorProcessStartInfoProvider : IProcessStartInfoProvider
{
}
