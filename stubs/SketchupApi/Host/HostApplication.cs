// Stand-in for the SketchUp host: the application. It lives on the thread that calls Start (the host thread, SketchUp's UI thread):
// timers and posted actions run only there, when the host side pumps. It holds the open models, the active one, the app,
// frame change and common observers, and the Ruby extensions registry. UI and tool input: HostApplication.Ui.cs.
using System.Collections.Concurrent;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public partial class HostApplication
{
    private static HostApplication? s_current;
    private readonly List<HostModel> _models = new();
    private readonly HostObservers<IAppObserver> _appObservers = new();
    private readonly HostObservers<ICommonObserver> _commonObservers = new();
    private readonly List<(int Id, IFrameChangeObserver Observer)> _frameChangeObservers = new();
    private readonly List<(Action Callback, TimeSpan Interval, DateTime Due)> _timers = new();
    private readonly ConcurrentQueue<Action> _posted = new();
    private readonly Dictionary<string, HostExtension> _extensions = new();
    private int _nextFrameChangeObserverId;

    private HostApplication(string version)
    {
        Version = version;
        var parts = version.Split('.').Select(long.Parse).Concat([0L, 0L]).ToArray();
        VersionNumber = parts[0] * 100_000_000 + parts[1] * 10_000_000 + parts[2];
        HostThread = Thread.CurrentThread;
    }

    /// <summary>The running application; throws before Start.</summary>
    public static HostApplication Current => s_current ?? throw new InvalidOperationException("The SketchUp host is not started");

    /// <summary>The running application, or null (a model read without an application).</summary>
    internal static HostApplication? Running => s_current;

    public Thread HostThread { get; }

    /// <summary>"major.minor.build", e.g. "25.0.0".</summary>
    public string Version { get; }

    /// <summary>major * 10^8 + minor * 10^7 + build, as SketchUp packs it: 19.2.0 is 19_20_00_0000.</summary>
    public long VersionNumber { get; }


    public HostModel? ActiveModel { get; private set; }


    /// <summary>Starts the application on the calling thread, which becomes the host thread.</summary>
    public static HostApplication Start(string version = "25.0.0") => s_current = new HostApplication(version);

    public void AddObserver(IAppObserver observer) => _appObservers.Add(observer);

    public int AddObserver(IFrameChangeObserver observer)
    {
        _frameChangeObservers.Add((++_nextFrameChangeObserverId, observer));
        return _nextFrameChangeObserverId;
    }

    public void RemoveObserver(int frameChangeObserverId) => _frameChangeObservers.RemoveAll(o => o.Id == frameChangeObserverId);

    /// <summary>Adds the observer and tells it so (OnObserverAttached).</summary>
    public void AddObserver(ICommonObserver observer)
    {
        if (_commonObservers.Add(observer))
            observer.OnObserverAttached();
    }

    /// <summary>Registers the extension (done when the host loads a plugin); returns the existing one for a known name.</summary>
    public HostExtension RegisterExtension(string name)
    {
        if (!_extensions.TryGetValue(name, out var extension))
            _extensions[name] = extension = new HostExtension();
        return extension;
    }

    /// <summary>The registered extension, or null (Ruby: Sketchup.extensions[name]).</summary>
    public HostExtension? GetExtension(string name) => _extensions.GetValueOrDefault(name);

    /// <summary>Runs the callback on the host thread every interval while the host side pumps.</summary>
    public void RegisterTimer(Action callback, TimeSpan interval)
    {
        lock (_timers)
            _timers.Add((callback, interval, DateTime.UtcNow + interval));
    }

    /// <summary>Queues an action (from any thread) to run on the host thread at the next pump.</summary>
    public void Post(Action action) => _posted.Enqueue(action);

    /// <summary>Runs due timers and posted actions for the duration, on the calling (host) thread.</summary>
    public void Pump(TimeSpan duration)
    {
        var end = DateTime.UtcNow + duration;
        do
        {
            RunDue();
            Thread.Sleep(2);
        } while (DateTime.UtcNow < end);
        RunDue();
    }

    /// <summary>Pumps until the condition holds (true) or the timeout passes (false).</summary>
    public bool PumpUntil(Func<bool> condition, TimeSpan timeout)
    {
        var end = DateTime.UtcNow + timeout;
        while (!condition())
        {
            if (DateTime.UtcNow > end)
                return false;
            RunDue();
            Thread.Sleep(2);
        }

        return true;
    }

    /// <summary>File > Open: reads the model file and makes it the active model (OnOpenModel, then OnActivateModel).
    /// A model already open from the path is only activated. Outside macOS SketchUp holds one model: the open one closes.</summary>
    public HostModel OpenFile(string path)
    {
        var fullPath = Path.GetFullPath(path);
        if (_models.FirstOrDefault(m => m.Path == fullPath) is { } open)
        {
            ActivateModel(open);
            return open;
        }

        var model = new HostModel(fullPath);
        CloseOthers();
        _models.Add(model);
        Console.WriteLine($"[sketchup] opened {fullPath}");
        ActiveModel = model;
        _appObservers.Notify(o => o.OnOpenModel(model));
        _appObservers.Notify(o => o.OnActivateModel(model));
        return model;
    }

    /// <summary>File > New: an empty model becomes the active one (OnNewModel, then OnActivateModel).</summary>
    public HostModel NewModel()
    {
        var model = new HostModel();
        CloseOthers();
        _models.Add(model);
        ActiveModel = model;
        _appObservers.Notify(o => o.OnNewModel(model));
        _appObservers.Notify(o => o.OnActivateModel(model));
        return model;
    }

    /// <summary>Brings an open model's window to the front (OnActivateModel).</summary>
    public void ActivateModel(HostModel model)
    {
        ActiveModel = model;
        _appObservers.Notify(o => o.OnActivateModel(model));
    }

    /// <summary>Closes the model's window: it becomes invalid (no callback, as in SketchUp); another open model becomes active.</summary>
    public void CloseModel(HostModel model)
    {
        model.IsValid = false;
        _models.Remove(model);
        Console.WriteLine($"[sketchup] closed {model.Title}");
        if (ActiveModel == model)
            ActiveModel = _models.LastOrDefault();
    }

    private void CloseOthers()
    {
        if (!OperatingSystem.IsMacOS())
            _models.ToList().ForEach(CloseModel);
    }

    /// <summary>File > Exit: sends OnQuit to the app observers.</summary>
    public void Quit()
    {
        Console.WriteLine("[sketchup] quit");
        _appObservers.Notify(o => o.OnQuit());
    }

    /// <summary>Another extension (e.g. a scatter plugin) renders copies of the definition at the model-space
    /// transformations: sets its RenderInstances and sends OnRenderInstancesUpdated.</summary>
    public void NotifyRenderInstancesUpdated(HostModel model, string pluginName, HostComponentDefinition definition, IReadOnlyList<GlmSharp.dmat4> transformations)
    {
        definition.RenderInstances = transformations;
        _commonObservers.Notify(o => o.OnRenderInstancesUpdated(model.Id, pluginName, definition));
    }

    internal void NotifyFrameChange(IPage page, double percentDone)
    {
        foreach (var (_, observer) in _frameChangeObservers.ToArray().Reverse())
            observer.OnFrameChange(page, percentDone);
    }

    private void RunDue()
    {
        if (Thread.CurrentThread != HostThread)
            throw new InvalidOperationException("The host is pumped from a thread that is not the host thread");
        while (_posted.TryDequeue(out var action))
            action();
        (Action Callback, TimeSpan Interval, DateTime Due)[] timers;
        lock (_timers)
            timers = _timers.ToArray();
        for (var i = 0; i < timers.Length; i++)
        {
            if (timers[i].Due > DateTime.UtcNow)
                continue;
            lock (_timers)
                _timers[i] = timers[i] with { Due = DateTime.UtcNow + timers[i].Interval };
            try
            {
                timers[i].Callback();
            }
            catch (Exception exception)
            {
                // SketchUp prints an error of a Ruby timer to its console and keeps the timer.
                Console.Error.WriteLine($"[sketchup] error in timer: {exception}");
            }
        }
    }
}
