// Stand-in for the SketchUp host: the model's view and tool stack (Ruby Model#active_view and Model#tools).
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public partial class HostModel
{
    /// <summary>The id the host reports for any tool of an extension.</summary>
    private const int ExtensionToolId = 21022;

    private readonly List<ITool> _tools = new();
    private readonly HostObservers<IToolsObserver> _toolsObservers = new();
    private HostView? _view;

    public IView ActiveView => HostView;

    /// <summary>The model's one view, as the host side sees it.</summary>
    public HostView HostView => _view ??= new HostView(this);

    /// <summary>The tool that gets the view's input, or null.</summary>
    public ITool? ActiveTool => _tools.Count > 0 ? _tools[^1] : null;

    /// <summary>The nearest point where the ray hits a face of the model (also inside groups and instances), or null.</summary>
    public dvec3? RayTest(dvec3 origin, dvec3 direction) => HostView.RayTest(origin, direction);

    public void AddObserver(IToolsObserver observer) => _toolsObservers.Add(observer);

    public void RemoveObserver(IToolsObserver observer) => _toolsObservers.Remove(observer);

    public int GetActiveToolId() => ActiveTool == null ? -1 : ExtensionToolId;

    /// <summary>Puts the tool on top of the stack; the covered tool stays below it.</summary>
    public void PushTool(ITool tool)
    {
        _tools.Add(tool);
        tool.Activate(ActiveView);
        OnActiveToolChanged();
    }

    /// <summary>Deactivates and removes the top tool, uncovering the one below.</summary>
    public void PopTool()
    {
        if (ActiveTool is not { } tool)
            return;
        _tools.RemoveAt(_tools.Count - 1);
        tool.Deactivate(ActiveView);
        OnActiveToolChanged();
    }

    /// <summary>Deactivates every tool of the stack and makes the tool the only one.</summary>
    public void SelectTool(ITool tool)
    {
        while (_tools.Count > 0)
        {
            var top = _tools[^1];
            _tools.RemoveAt(_tools.Count - 1);
            top.Deactivate(ActiveView);
        }

        _tools.Add(tool);
        tool.Activate(ActiveView);
        OnActiveToolChanged();
    }

    private void OnActiveToolChanged()
    {
        Console.WriteLine($"[sketchup] active tool: {ActiveTool?.GetType().Name ?? "none"}");
        var name = ActiveTool == null ? "" : "RubyTool";
        _toolsObservers.Notify(o => o.OnActiveToolChanged(GetActiveToolId(), name));
    }
}
