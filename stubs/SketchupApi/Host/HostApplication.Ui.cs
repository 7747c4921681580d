// Stand-in for the SketchUp host: its UI (toolbars, menus, commands, message boxes, printed as "[sketchup] ...") and
// the mouse and keyboard input that the host side sends to the active tool.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public partial class HostApplication
{
    private readonly List<HostToolbar> _toolbars = new();
    private readonly List<HostMenu> _menus = new() { new HostMenu("Extensions") };
    private readonly List<HostCommand> _commands = new();
    private readonly List<string> _messageBoxes = new();
    private bool _leftButtonDown;

    /// <summary>The texts of all message boxes shown so far.</summary>
    public IReadOnlyList<string> MessageBoxes => _messageBoxes;

    public HostToolbar CreateToolbar(string name)
    {
        var toolbar = new HostToolbar(name);
        _toolbars.Add(toolbar);
        Console.WriteLine($"[sketchup] toolbar \"{name}\" created");
        return toolbar;
    }

    /// <summary>One of the host's root menus; only "Extensions" exists.</summary>
    public HostMenu GetMenu(string name) =>
        _menus.FirstOrDefault(m => m.Name == name) ?? throw new ArgumentException($"No menu named {name}", nameof(name));

    public HostCommand CreateCommand(string title)
    {
        var command = new HostCommand(title);
        _commands.Add(command);
        return command;
    }

    public void CreateMessagebox(string message)
    {
        _messageBoxes.Add(message);
        Console.WriteLine($"[sketchup] message box: {message}");
    }

    /// <summary>Prints the toolbars and menus with their commands (checked [x], disabled marked) and separators.</summary>
    public void PrintUi()
    {
        foreach (var toolbar in _toolbars)
        {
            Console.WriteLine($"[sketchup] toolbar \"{toolbar.Name}\"");
            foreach (var item in toolbar.Items)
                PrintItem(item, "  ");
        }

        foreach (var menu in _menus)
            PrintItem(menu, "");
    }

    /// <summary>Clicks the first command with the title: checks its availability and runs it only when enabled.</summary>
    public bool ClickCommand(string title)
    {
        var command = _commands.FirstOrDefault(c => c.Title == title) ?? throw new ArgumentException($"No command titled {title}", nameof(title));
        if (!command.CheckState().IsEnabled)
        {
            Console.WriteLine($"[sketchup] command \"{title}\" is disabled");
            return false;
        }

        Console.WriteLine($"[sketchup] command \"{title}\" clicked");
        command.Execute();
        return true;
    }

    /// <summary>Moves the mouse over the active view; while the left button is down it drags.</summary>
    public void MouseMove(int x, int y) => SendToTool((tool, view) => tool.OnMouseMove(_leftButtonDown ? 1 : 0, x, y, view));

    public void LeftButtonDown(int x, int y)
    {
        _leftButtonDown = true;
        SendToTool((tool, view) => tool.OnLButtonDown(1, x, y, view));
    }

    public void LeftButtonUp(int x, int y)
    {
        _leftButtonDown = false;
        SendToTool((tool, view) => tool.OnLButtonUp(0, x, y, view));
    }

    public void LeftClick(int x, int y)
    {
        LeftButtonDown(x, y);
        LeftButtonUp(x, y);
    }

    /// <summary>Presses Esc: the active tool gets OnCancel with reason 0.</summary>
    public void Cancel() => SendToTool((tool, view) => tool.OnCancel(0, view));

    private void SendToTool(Action<ITool, IView> send)
    {
        var model = ActiveModel ?? throw new InvalidOperationException("No active model");
        if (model.ActiveTool is { } tool)
            send(tool, model.ActiveView);
    }

    private static void PrintItem(object? item, string indent)
    {
        switch (item)
        {
            case null:
                Console.WriteLine($"[sketchup] {indent}---");
                break;
            case HostCommand command:
                var state = command.CheckState();
                Console.WriteLine($"[sketchup] {indent}{command.Title}{(state.IsChecked ? " [x]" : "")}{(state.IsEnabled ? "" : " (disabled)")}");
                break;
            case HostMenu menu:
                Console.WriteLine($"[sketchup] {indent}menu \"{menu.Name}\"");
                foreach (var child in menu.Items)
                    PrintItem(child, indent + "  ");
                break;
        }
    }
}
