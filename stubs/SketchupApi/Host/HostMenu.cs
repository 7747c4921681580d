// Stand-in for the SketchUp host API: a menu kept by the host (Ruby Sketchup::Menu). Items are HostCommand,
// HostMenu (submenu) or null (separator).
using Eltador.Sketchup.SketchupApi.UI;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostMenu : IMenu
{
    public HostMenu(string name) => Name = name;

    public string Name { get; }

    public List<object?> Items { get; } = new();

    public IMenu AddSubmenu(string name)
    {
        var submenu = new HostMenu(name);
        Items.Add(submenu);
        Console.WriteLine($"[sketchup] menu \"{Name} > {name}\" added");
        return submenu;
    }

    public void AddItem(ICommand command) => Items.Add((HostCommand)command);

    public void AddSeparator() => Items.Add(null);
}
