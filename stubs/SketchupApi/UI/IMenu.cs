// Stand-in for the SketchUp host API: a menu holding commands, separators and submenus.
namespace Eltador.Sketchup.SketchupApi.UI;

public interface IMenu
{
    IMenu AddSubmenu(string name);

    void AddItem(ICommand command);

    void AddSeparator();
}
