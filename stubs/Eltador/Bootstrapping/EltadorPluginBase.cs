// Stand-in for the maker's plugin base: start-up logging and process-wide exception logging.
using System.Runtime.InteropServices;
using Eltador.Cad;

namespace Eltador.Bootstrapping;

public class EltadorPluginBase
{
    public static void LogSystemInformation(ILogger logger)
    {
        logger.LogInformation("OS: {OS} ({Architecture}), runtime: {Runtime}, processors: {Processors}",
            RuntimeInformation.OSDescription, RuntimeInformation.OSArchitecture, RuntimeInformation.FrameworkDescription,
            Environment.ProcessorCount);
    }

    /// <summary>Logs unhandled and unobserved exceptions of the process and passes them to <paramref name="onUnhandledException"/>.</summary>
    public static void BindToGlobalEvents(ILogger logger, Action<Exception>? onUnhandledException)
    {
        AppDomain.CurrentDomain.UnhandledException += (_, args) =>
        {
            if (args.ExceptionObject is not Exception ex)
                return;
            logger.LogException(ex, "Unhandled exception", LogLevel.Critical);
            onUnhandledException?.Invoke(ex);
        };
        TaskScheduler.UnobservedTaskException += (_, args) =>
        {
            logger.LogException(args.Exception, "Unobserved task exception");
            onUnhandledException?.Invoke(args.Exception);
        };
    }

    public static void LogVersionInformation(ICadEnvironment environment, ILogger logger)
    {
        logger.LogInformation("Host: {Host} {HostVersion}, plugin version: {Version}", environment.HostBrandName,
            environment.HostVersion, environment.GetType().Assembly.GetName().Version);
    }
}
