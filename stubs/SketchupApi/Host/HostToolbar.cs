// Stand-in for the SketchUp host API: a toolbar kept by the host (Ruby UI::Toolbar); a null item is a separator.
using Eltador.Sketchup.SketchupApi.UI;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostToolbar : IToolbar
{
    public HostToolbar(string name) => Name = name;

    public string Name { get; }

    public List<HostCommand?> Items { get; } = new();

    public void AddItem(ICommand command) => Items.Add((HostCommand)command);

    public void AddSeparator() => Items.Add(null);

    public void Restore() => Console.WriteLine($"[sketchup] toolbar \"{Name}\" restored");
}
