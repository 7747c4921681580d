// Stand-in for the SketchUp host API: a UI command kept by the host (Ruby UI::Command).
using Eltador.Sketchup.SketchupApi.UI;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostCommand : ICommand
{
    public HostCommand(string title) => Title = title;

    public string Title { get; }

    public string ToolTip { get; set; } = "";

    public string StatusBarText { get; set; } = "";

    public string SmallIconPath { get; set; } = "";

    public string LargeIconPath { get; set; } = "";

    public event EventHandler? Executed;

    public event EventHandler<CommandCheckAvailabilityEventArgs>? CheckAvailability;

    /// <summary>Asks the command for its state, as the host does before showing or running it.</summary>
    public CommandCheckAvailabilityEventArgs CheckState()
    {
        var args = new CommandCheckAvailabilityEventArgs();
        CheckAvailability?.Invoke(this, args);
        return args;
    }

    public void Execute() => Executed?.Invoke(this, EventArgs.Empty);
}
