// Stand-in for the maker's file system library: the real file system.
namespace Eltador.FileSystem;

public class NativeFileSystemProvider : IFileSystemProvider
{
    public bool Exists(string path) => File.Exists(path) || Directory.Exists(path);

    public IFileSystemWatcher CreateFileSystemWatcher(string directory, string filter, WatcherSpecs specs)
    {
        return new NativeFileSystemWatcher(directory, filter);
    }
}
