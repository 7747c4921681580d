// Stand-in for the SketchUp host API: a command shown in toolbars and menus.
namespace Eltador.Sketchup.SketchupApi.UI;

public interface ICommand
{
    string ToolTip { set; }

    string StatusBarText { set; }

    string SmallIconPath { set; }

    string LargeIconPath { set; }

    event EventHandler Executed;

    event EventHandler<CommandCheckAvailabilityEventArgs> CheckAvailability;
}
