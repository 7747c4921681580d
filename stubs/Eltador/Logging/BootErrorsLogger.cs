// Stand-in for the maker's logging library: writes errors that happen before logging is set up to a file and stderr.
namespace Eltador.Logging;

public sealed class BootErrorsLogger : ILogger, IDisposable
{
    private readonly StreamWriter _writer;

    /// <summary>Appends to BootErrors&lt;suffix&gt;.log in the temp directory.</summary>
    public BootErrorsLogger(string suffix)
    {
        _writer = new StreamWriter(Path.Combine(Path.GetTempPath(), $"BootErrors{suffix}.log"), append: true);
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        var line = $"{DateTime.Now:O} {logLevel}: {formatter(state, exception)}{(exception == null ? "" : Environment.NewLine + exception)}";
        _writer.WriteLine(line);
        Console.Error.WriteLine(line);
    }

    public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    public void Dispose() => _writer.Dispose();
}
