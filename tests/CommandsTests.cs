/*
 * Checks that host menu commands reach the CAD layer. Each command, clicked by its localized
 * title, must raise its matching request event exactly once, and setting the version must update
 * the host extension.
 */
using Eltador.Localization;

namespace Eltador.Sketchup.Plugin.Tests;

public class CommandsTests
{
    [Fact]
    public void EveryRelayCommandReachesTheRendererOnce()
    {
        var harness = new PluginHarness();
        harness.Open("""{ "entities": [] }""");
        var cad = harness.Cad;
        // A concurrent queue is used because requests may be enqueued from pool threads while the
        // test thread pumps.
        var requests = new System.Collections.Concurrent.ConcurrentQueue<string>();
        cad.CustomObjects.OpenCustomObjectsDialogRequested += (_, _) => requests.Enqueue("objects");
        cad.Assets.OpenAssetLibraryRequested += (_, _) => requests.Enqueue("assets");
        cad.Materials.OpenMaterialLibraryRequested += (_, _) => requests.Enqueue("material library");
        cad.Materials.OpenMaterialEditorRequested += (_, _) => requests.Enqueue("material editor");
        cad.UploadManagement.OpenUploadManagementDialogRequested += (_, _) => requests.Enqueue("uploads");
        cad.Settings.OpenGeneralSettingsDialogRequested += (_, _) => requests.Enqueue("settings");
        cad.FeedbackDialog.OpenFeedbackDialogRequested += (_, _) => requests.Enqueue("feedback");
        cad.AboutDialog.OpenAboutDialogRequested += (_, _) => requests.Enqueue("about");
        cad.License.OpenEltadorStoreRequested += (_, _) => requests.Enqueue("store");
        cad.License.OpenUserAreaRequested += (_, _) => requests.Enqueue("user area");

        foreach (var title in new[]
                 {
                     SketchUp.Objects_Title, Commands.AssetLibrary_Title, Commands.MaterialLibrary_Title,
                     Commands.MaterialEditor_Title, Commands.UploadManagement_Title, Commands.GeneralSettings_Title,
                     Feedback.Feedback_Title, Commands.About_Title, Commands.BuyEltador_Title, Commands.UserArea_Title,
                 })
        {
            harness.Host.ClickCommand(title);
        }

        // Some commands raise their request from a pool thread.
        harness.Host.PumpUntil(() => requests.Count >= 10, TimeSpan.FromSeconds(5));
        // Settling after the pump gives late requests time to land, so a command that fired twice
        // would add an extra entry and fail the comparison.
        harness.Settle();

        // The entries are sorted before comparing, because thread timing fixes no arrival order.
        Assert.Equal(new[]
        {
            "about", "assets", "feedback", "material editor", "material library",
            "objects", "settings", "store", "uploads", "user area",
        }, requests.Order());
    }

    [Fact]
    public void SetEltadorVersionReachesTheHostExtension()
    {
        var harness = new PluginHarness();
        var environment = harness.Cad.Environment;

        // The version string is passed unchanged to the extension named Eltador For SketchUp.
        harness.Call(() => environment.SetEltadorVersionAsync("3.1.4"));

        Assert.Equal("3.1.4", harness.Host.GetExtension("Eltador For SketchUp")!.Version);
    }
}
