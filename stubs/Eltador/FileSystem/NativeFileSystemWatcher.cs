// Stand-in for the maker's file system library: a watcher over System.IO.FileSystemWatcher.
namespace Eltador.FileSystem;

public sealed class NativeFileSystemWatcher : IFileSystemWatcher
{
    private readonly FileSystemWatcher _watcher;

    public NativeFileSystemWatcher(string directory, string filter)
    {
        _watcher = new FileSystemWatcher(directory, filter);
    }

    public string Path => _watcher.Path;

    public string Filter => _watcher.Filter;

    public NotifyFilters NotifyFilter
    {
        set => _watcher.NotifyFilter = value;
    }

    public event FileSystemEventHandler Changed
    {
        add => _watcher.Changed += value;
        remove => _watcher.Changed -= value;
    }

    public event FileSystemEventHandler Created
    {
        add => _watcher.Created += value;
        remove => _watcher.Created -= value;
    }

    public event FileSystemEventHandler Deleted
    {
        add => _watcher.Deleted += value;
        remove => _watcher.Deleted -= value;
    }

    public event ErrorEventHandler Error
    {
        add => _watcher.Error += value;
        remove => _watcher.Error -= value;
    }

    public void Activate() => _watcher.EnableRaisingEvents = true;

    public void Deactivate() => _watcher.EnableRaisingEvents = false;

    public void Dispose() => _watcher.Dispose();
}
