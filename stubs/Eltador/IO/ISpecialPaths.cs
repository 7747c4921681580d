// Stand-in for the maker's IO library: well-known directories of the plugin.
namespace Eltador.IO;

public interface ISpecialPaths
{
    string ResourcesDirectory { get; }
}
