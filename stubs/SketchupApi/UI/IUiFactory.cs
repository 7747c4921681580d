// Stand-in for the SketchUp host API: creates toolbars, menus, commands and message boxes.
namespace Eltador.Sketchup.SketchupApi.UI;

public interface IUiFactory
{
    IToolbar CreateToolbar(string name);

    IMenu GetMenu(string name);

    ICommand CreateCommand(string title);

    void CreateMessagebox(string message);
}
