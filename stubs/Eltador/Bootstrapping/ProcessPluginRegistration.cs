// Stand-in for the maker's plugin registry: which plugins were loaded into this process.
namespace Eltador.Bootstrapping;

public static class ProcessPluginRegistration
{
    private static readonly HashSet<string> Registered = [];

    public static void RegisterPlugin(string pluginName, ILogger logger)
    {
        lock (Registered)
        {
            if (!Registered.Add(pluginName))
                logger.LogWarning("Plugin {Plugin} was already registered in process {Process}", pluginName, Environment.ProcessId);
            else
                logger.LogDebug("Plugin {Plugin} registered in process {Process}", pluginName, Environment.ProcessId);
        }
    }
}
