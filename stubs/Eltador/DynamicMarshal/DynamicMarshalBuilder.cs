// Stand-in for the maker's native library loader: finds the library file as the real loader does and binds the
// interface to the SketchUp stand-in's implementation of it (the shipped library files are placeholders).
using Eltador.Ruby;
using Eltador.Sketchup.SketchupApi.NativeImpl;

namespace Eltador.DynamicMarshal;

public class DynamicMarshalBuilder
{
    private readonly string _name;
    private readonly ILogger _logger;

    public DynamicMarshalBuilder(string name, ILogger logger)
    {
        _name = name;
        _logger = logger;
    }

    /// <summary>Loads the library (a bare name is looked up next to the process, then next to the application) as T.</summary>
    public T Load<T>(string libraryPath) where T : class
    {
        var candidates = Path.IsPathRooted(libraryPath)
            ? [libraryPath]
            : new[] { Path.GetDirectoryName(Environment.ProcessPath), AppContext.BaseDirectory }
                .Where(d => d is not null).Select(d => Path.Combine(d!, libraryPath));
        var file = candidates.FirstOrDefault(File.Exists) ?? throw new DllNotFoundException($"Unable to load library '{libraryPath}' for {_name}");
        _logger.LogDebug($"{_name}: loaded {file}");
        object api = typeof(T) == typeof(IRubyApi) ? new RubyApi()
            : typeof(T) == typeof(INativeApi) ? new HostNativeApi()
            : throw new EntryPointNotFoundException($"{file} does not provide {typeof(T).Name}");
        return (T)api;
    }
}
