// Stand-in for the maker's logging library: the default logger factory (console, warnings and above).
using Microsoft.Extensions.Logging.Console;

namespace Eltador.Logging;

public static class Log4NetLoggerFactory
{
    /// <summary>A console logger factory; messages below Warning are dropped so the host's own output stays readable.</summary>
    public static ILoggerFactory CreateDefault(string logsDirectoryNameAndFilePrefix)
    {
        return LoggerFactory.Create(builder => builder
            .SetMinimumLevel(LogLevel.Warning)
            .AddSimpleConsole(options =>
            {
                options.SingleLine = true;
                options.ColorBehavior = LoggerColorBehavior.Disabled;
            }));
    }
}
