// Stand-in for the SketchUp host API: the Ruby-backed UI factory, here over the stand-in host application.
using Eltador.Sketchup.SketchupApi.Host;
using Eltador.Sketchup.SketchupApi.UI;

namespace Eltador.Sketchup.SketchupApi.RubyImpl.UI;

public class UiFactory : IUiFactory
{
    public IToolbar CreateToolbar(string name) => HostApplication.Current.CreateToolbar(name);

    public IMenu GetMenu(string name) => HostApplication.Current.GetMenu(name);

    public ICommand CreateCommand(string title) => HostApplication.Current.CreateCommand(title);

    public void CreateMessagebox(string message) => HostApplication.Current.CreateMessagebox(message);
}
