/*
 * Exercises the rendering session through printed renderer lines and the current rendering state.
 * It covers scene transitions, exporting a view from a document other than the rendered one,
 * overwriting materials, stopping live sync and rebuilding the special Skatter container. Printed
 * captures every renderer line but does not settle, so each action settles inside the capture when
 * queued work must be included.
 */
using Eltador.Bootstrapping;
using Eltador.Cad.ExportedWorld;
using Eltador.Cad.Materials;
using Eltador.Cad.Remote;
using Eltador.Cad.RenderingSync;
using Eltador.Threading;
using Eltador.WorldExport;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tests;

public class SessionTests
{
    /// <summary>
    /// The Top scene hides the Trees layer and uses a parallel camera 50 inches high. The Hide
    /// scene leaves out camera and shadow settings and hides the first root entity, the face.
    /// </summary>
    private const string Scenes = """
        {
          "materials": [{ "name": "Red", "color": [200, 0, 0] }],
          "layers": [{ "name": "Trees" }],
          "definitions": [{ "name": "Tree", "entities": [{ "type": "face", "points": [[0, 0, 0], [10, 0, 0], [10, 10, 0]] }] }],
          "entities": [
            { "type": "face", "points": [[0, 0, 0], [100, 0, 0], [100, 100, 0]], "material": "Red" },
            { "type": "instance", "definition": "Tree", "layer": "Trees", "transformation": [1,0,0,0, 0,1,0,0, 0,0,1,0, 0,0,0,1] }
          ],
          "pages": [
            { "name": "Top", "hiddenLayers": ["Trees"], "transitionTime": 2, "shadowTime": "2024-12-21T09:15:00",
              "camera": { "eye": [0, 0, 100], "target": [0, 0, 0], "up": [0, 1, 0], "perspective": false, "height": 50 } },
            { "name": "Hide", "useCamera": false, "useShadowInfo": false, "hiddenEntities": [0], "transitionTime": 2 }
          ]
        }
        """;

    /// <summary>The renderer stand-in's lines printed while the action runs.</summary>
    private static string[] Printed(Action action)
    {
        var console = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }

        // The whole line is kept, prefix included, so callers match substrings or exact lines.
        return writer.ToString().Split('\n').Where(l => l.StartsWith("[renderer]")).ToArray();
    }

    private static RenderingState State(PluginHarness harness) => harness.Container.Resolve<CurrentRenderingStateProvider>().CurrentState;

    [Fact]
    public void SceneTransitionHidesLayerAndSetsCamera()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Scenes);
        harness.StartLiveSync();

        var contexts = Printed(() =>
        {
            model.HostPages.Select(model.HostPages["Top"]!);
            harness.Settle();
        }).Where(l => l.Contains("InitializeContext")).ToArray();

        // A scene switch prints two contexts: the first carries the world, the hidden layer and
        // the camera, and the second carries the sun.
        Assert.Equal(2, contexts.Length);
        Assert.Contains("view 'Top'; reset False; world 1 instances, 1 faces", contexts[0]);
        // The parallel height is converted from inches: 50 × 0.0254 = 1.27.
        Assert.Contains("1 hidden; camera parallel height 1.27", contexts[0]);
        Assert.DoesNotContain("sun", contexts[0]);
        Assert.DoesNotContain("world", contexts[1]);
        Assert.Contains("sun latitude", contexts[1]);
        // The sun time comes from the scene's shadow time.
        Assert.Contains("time 2024-12-21 09:15", contexts[1]);
    }

    [Fact]
    public void ExportViewOfAnotherDocumentSwitchesModel()
    {
        var harness = new PluginHarness();
        harness.Open(Scenes, "first");
        harness.StartLiveSync();
        // Opening a second model makes it active while live sync still renders the first.
        var other = harness.Open(Scenes, "other");
        var document = harness.Cad.Documents.ActiveDocument!;
        var view = harness.Call(() => harness.Cad.Views.GetAllViewsAsync(document)).Single(v => v.Name == "Hide");

        var lines = Printed(() =>
        {
            harness.Call(() => harness.Renderer.Session!.ExportViewAsync(view));
            harness.Settle();
        });

        // Exporting a view of the other document makes it the rendered document, and its context
        // is sent with reset.
        Assert.Same(document, State(harness).RenderedDocument);
        Assert.Contains("[renderer] StartExport", lines);
        var context = Assert.Single(lines, l => l.Contains("InitializeContext"));
        Assert.Contains("document 'other'; view 'Hide'; reset True; world 2 instances, 1 faces", context);
        Assert.Contains("1 hidden", context);
        // The export leaves the scene's transition time at 2.
        Assert.Equal(2, other.HostPages["Hide"]!.TransitionTime);
    }

    [Fact]
    public void OverwriteOfForeignMaterialThrows()
    {
        var harness = new PluginHarness();
        harness.Open(Scenes, "first");
        harness.StartLiveSync();
        var session = harness.Renderer.Session!;
        var red = harness.Call(() => harness.Cad.Materials.GetAllMaterialsAsync(harness.Cad.Documents.ActiveDocument!)).Single();

        // Overwriting a material of the rendered document replaces the single entry in the
        // materials snapshot, renaming it to Green.
        harness.Call(() => session.OverwriteMaterialAsync(red, new Material { Name = "Green" }));

        var materials = harness.Container.Resolve<IModifiableMaterialsCollection>().CreateSnapshot().Materials;
        Assert.Equal("Green", Assert.Single(materials).Value.Material.Name);

        harness.Open(Scenes, "other");
        var foreign = harness.Call(() => harness.Cad.Materials.GetAllMaterialsAsync(harness.Cad.Documents.ActiveDocument!)).Single();
        // Materials of a document that is not being rendered are refused.
        Assert.Throws<DocumentNotRenderedException>(() => harness.Call(() => session.OverwriteMaterialAsync(foreign, new Material { Name = "Blue" })));
    }

    [Fact]
    public void StopClearsStateAndDetachesObservers()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Scenes);
        harness.StartLiveSync();

        // Stopping is posted to the host's thread, and Settle waits for it to run.
        harness.Host.Post(() => harness.Renderer.StopLiveSync());
        harness.Settle();

        var state = State(harness);
        Assert.False(state.IsRunning);
        Assert.Null(state.Session);
        Assert.Null(state.RenderedDocument);
        Assert.Empty(harness.Container.Resolve<IModifiableMaterialsCollection>().CreateSnapshot().Materials);
        // Scene switches, hiding and viewport resizing after stop print nothing, showing that no
        // observer is still attached.
        Assert.Empty(Printed(() =>
        {
            model.HostPages.Select(model.HostPages["Top"]!);
            model.Operation("hide", () => model.HostEntities.Items[0].SetHidden(true));
            model.HostView.SetViewportSize(800, 600);
            harness.Settle();
        }));
    }

    [Fact]
    public void ASessionBeforeItsFirstExportIgnoresSceneChangesAndCloses()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Scenes);
        // The session is built directly rather than through StartLiveSync, so no export has
        // happened yet.
        var liveViewport = new SynchronizedLiveViewport(new PrintingLiveViewport(), harness.Container.Resolve<ISynchronizedEventQueue>());
        var session = harness.Container.Resolve<SketchupRenderingSessionFactory>().CreateRenderingSession(liveViewport, CancellationToken.None);

        // A scene change before the first export must be ignored without error.
        model.HostPages.Select(model.HostPages["Top"]!);
        harness.Settle();
        session.Close();

        Assert.False(State(harness).IsRunning);
    }

    [Fact]
    public void RenderInstancesRebuildTheSkatterContainer()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Scenes);
        harness.StartLiveSync();
        var tree = model.HostDefinitions.Single(d => d.Name == "Tree");

        // Two transforms for the Tree definition under the Skatter key should give two sub
        // instances in the special container.
        harness.Host.NotifyRenderInstancesUpdated(model, "Skatter", tree, [dmat4.Identity, dmat4.Translate(new dvec3(50, 0, 0))]);
        harness.Settle();

        var root = harness.Container.Resolve<IModifiableWorldTree>().RootInstance.Definition;
        Assert.Equal(2, root.SubInstances.Single(i => i.Id == ExportId.SpecialSkatterContainer).Definition.SubInstances.Length);
    }
}
