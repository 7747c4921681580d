// Stand-in for the SketchUp host API: a toolbar holding commands and separators.
namespace Eltador.Sketchup.SketchupApi.UI;

public interface IToolbar
{
    void AddItem(ICommand command);

    void AddSeparator();

    void Restore();
}
