// Stand-in for the renderer's CAD interface library: the event of a changed custom object selection.
namespace Eltador.Cad.CustomObjects;

public class SelectedObjectChangedEventArgs : EventArgs
{
    public CustomObject? CustomObjectData { get; init; }
    public bool CanActivateEditTool { get; init; }
}
