// Stand-in for the SketchUp host API: the state a command reports when the host checks it before showing or running it.
namespace Eltador.Sketchup.SketchupApi.UI;

public class CommandCheckAvailabilityEventArgs : EventArgs
{
    public bool IsChecked { get; set; }

    public bool IsEnabled { get; set; } = true;
}
