// Stand-in for the maker's IO library: the company's shared directories. No member of it is used.
namespace Eltador.IO;

public interface ICompanyDirectoryProvider
{
}
