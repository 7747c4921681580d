// Stand-in for the maker's core library: logging of exceptions.
namespace Eltador;

public static class LoggerExceptionExtensions
{
    public static void LogException(this ILogger logger, Exception exception, string? message = null, LogLevel level = LogLevel.Error)
    {
        logger.Log(level, exception, "{Message}", message ?? exception.Message);
    }
}
