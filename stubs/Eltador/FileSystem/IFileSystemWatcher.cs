// Stand-in for the maker's file system library: watches files like System.IO.FileSystemWatcher.
namespace Eltador.FileSystem;

public interface IFileSystemWatcher : IDisposable
{
    string Path { get; }

    string Filter { get; }

    NotifyFilters NotifyFilter { set; }

    event FileSystemEventHandler Changed;

    event FileSystemEventHandler Created;

    event FileSystemEventHandler Deleted;

    event ErrorEventHandler Error;

    void Activate();

    void Deactivate();
}
