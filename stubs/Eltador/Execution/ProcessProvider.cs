// Stand-in for the maker's execution library: access to processes. No member of it is used.
namespace Eltador.Execution;

public class ProcessProvider : IProcessProvider
{
}
