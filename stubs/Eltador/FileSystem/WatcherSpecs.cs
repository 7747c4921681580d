// Stand-in for the maker's file system library: options of a file system watcher.
namespace Eltador.FileSystem;

[Flags]
public enum WatcherSpecs
{
    None = 0,
}
