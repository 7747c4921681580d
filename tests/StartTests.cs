/*
 * Checks plugin startup: every registered service resolves, host models map to CAD documents with
 * their lifecycle events in order, and a renderer crash shows a message and disables the commands.
 */
using Eltador.Bootstrapping;
using Eltador.Cad;
using Eltador.Cad.Documents;

namespace Eltador.Sketchup.Plugin.Tests;

public class StartTests
{
    private const string Empty = """{ "entities": [] }""";

    [Fact]
    public void ContainerBuildsEveryService()
    {
        var harness = new PluginHarness();

        foreach (var service in harness.Services.Select(s => s.ServiceType).Distinct())
        {
            Assert.NotNull(harness.Container.GetService(service));
        }

        Assert.Same(harness.Container.Resolve<ICad>(), harness.Cad);
        // The custom objects class is registered as the same instance for the tool connector
        // interface.
        Assert.Same(harness.Container.Resolve<SketchupCustomObjects>(), harness.Container.Resolve<ISketchupCustomObjectToolConnector>());
    }

    [Fact]
    public void ModelsOpenAsDocumentsAndQuitClosesThem()
    {
        var harness = new PluginHarness();
        var documents = harness.Cad.Documents;
        var events = new List<string>();
        documents.DocumentOpened += (s, e) => events.Add("opened " + e.Document.Name);
        documents.DocumentClosed += (s, e) => events.Add("closed " + e.Document.Name);
        documents.ActiveDocumentChanged += (s, e) => events.Add("active " + e.ActiveDocument?.Name);
        documents.DocumentRenamed += (s, e) => events.Add("renamed " + e.Document.Name);

        var first = harness.Open(Empty, "first");
        first.SaveAs(Path.Combine(Path.GetDirectoryName(first.Path)!, "renamed.json"));
        harness.Settle();
        harness.Host.NewModel();
        harness.Settle();
        harness.Open(Empty, "third");
        harness.Host.Quit();
        harness.Settle();

        // Only one host model is open at a time here, so a new or opened model first closes the
        // previous one. SaveAs raises a rename, and Quit clears the active document (seen as an
        // empty name) before closing the last one.
        Assert.Equal(new[]
        {
            "opened first", "active first", "renamed renamed",
            "closed renamed", "opened Untitled", "active Untitled",
            "closed Untitled", "opened third", "active third",
            "active ", "closed third",
        }, events);
    }

    [Fact]
    public void RendererCrashShowsTheMessageAndDisablesTheCommands()
    {
        var harness = new PluginHarness();

        harness.Renderer.Crash();
        // The crash is reported asynchronously, so the host pumps until a message box appears or
        // five seconds pass.
        harness.Host.PumpUntil(() => harness.Host.MessageBoxes.Count > 0, TimeSpan.FromSeconds(5));

        Assert.Contains(Localization.Feedback.StartupError_Feedback_Title, Assert.Single(harness.Host.MessageBoxes));
        // ClickCommand returns false for a disabled command.
        Assert.False(harness.Host.ClickCommand(Localization.Commands.Start_Title));
    }
}
