// Stand-in for the maker's file system library: access to the file system.
namespace Eltador.FileSystem;

public interface IFileSystemProvider
{
    bool Exists(string path);

    /// <summary>A watcher for the files matching <paramref name="filter"/> in <paramref name="directory"/>; inactive until Activate().</summary>
    IFileSystemWatcher CreateFileSystemWatcher(string directory, string filter, WatcherSpecs specs);
}
