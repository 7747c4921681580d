/*
 * Drives a host model through edits, undo and redo, material changes, camera moves, shadow
 * settings and section cuts after live sync has started. It then checks both the lines the
 * renderer prints and the world or material state held in the container. Each test calls Start for
 * a fresh harness over the shared model and wraps its action in Sent to capture what was printed.
 * Sent also settles the harness, so queued work has finished before the assertions read state.
 */
using Eltador.Bootstrapping;
using Eltador.Cad.ExportedWorld;
using Eltador.Localization;
using Eltador.Sketchup.SketchupApi.Host;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.WorldExport;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tests;

public class LiveUpdateTests
{
    /// <summary>
    /// The root holds one face and one Chair instance whose definition holds another face, so the
    /// printed world starts at 2 instances (root and chair) and 2 faces. The active section plane
    /// at z 80 with an upward normal feeds the section cut test.
    /// </summary>
    private const string Model = """
        {
          "materials": [{ "name": "Red", "color": [255, 0, 0] }, { "name": "Blue", "color": [0, 0, 255] }],
          "definitions": [{ "name": "Chair", "entities": [{ "type": "face", "points": [[0, 0, 0], [10, 0, 0], [10, 10, 0]] }] }],
          "entities": [
            { "type": "face", "points": [[0, 0, 0], [100, 0, 0], [100, 100, 0]] },
            { "type": "instance", "definition": "Chair" }
          ],
          "sectionPlanes": [{ "point": [0, 0, 80], "normal": [0, 0, 1], "active": true }]
        }
        """;

    /// <summary>
    /// A triangle lifted to z 50, so an added face can be told apart from the z 0 faces by its
    /// first point.
    /// </summary>
    private static readonly dvec3[] Triangle = [new(0, 0, 50), new(10, 0, 50), new(10, 10, 50)];

    /// <summary>
    /// Live sync is started only after the model is open, so the tests see updates to an existing
    /// document rather than its first load.
    /// </summary>
    private static (PluginHarness Harness, HostModel Model) Start()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Model);
        harness.StartLiveSync();
        return (harness, model);
    }

    /// <summary>The lines the renderer stand-in prints while the host does the action.</summary>
    private static string[] Sent(PluginHarness harness, Action action)
    {
        var console = Console.Out;
        var writer = new StringWriter();
        // Output goes through a synchronized writer because renderer lines may be printed from
        // other threads while the host runs or settles.
        Console.SetOut(TextWriter.Synchronized(writer));
        try
        {
            action();
            // Settling inside the capture makes the lines produced by queued work count as part of
            // the action.
            harness.Settle();
        }
        finally
        {
            // Restored in finally so a failing action does not leave later code writing into this
            // buffer.
            Console.SetOut(console);
        }

        // Keeps only setter lines and drops the 11-character "[renderer] " prefix, so a line reads
        // like "SetWorld: 1 instances, 2 faces".
        return writer.ToString().Split('\n').Where(l => l.StartsWith("[renderer] Set")).Select(l => l.Trim()[11..]).ToArray();
    }

    private static ExportedDefinition Root(PluginHarness harness) =>
        harness.Container.Resolve<IModifiableWorldTree>().RootInstance.Definition;

    [Fact]
    public void CommittedTransactionSendsTheAddedModifiedAndRemoved()
    {
        var (harness, model) = Start();
        var face = model.HostEntities.Items.OfType<HostFace>().Single();
        var chair = model.HostEntities.Items.OfType<HostComponentInstance>().Single();

        var sent = Sent(harness, () => model.Operation("Edit", () =>
        {
            model.HostEntities.AddFace(Triangle);
            face.SetMaterial(model.HostMaterials["Red"]);
            chair.Erase();
        }));

        // After the edit the chair is gone and a face was added, so exactly one world is sent,
        // with just the root instance and its two faces; this shows the three changes arrive as
        // one update.
        Assert.Single(sent, l => l.StartsWith("SetWorld: 1 instances, 2 faces"));
        var root = Root(harness);
        Assert.Equal(2, root.Faces.Length);
        Assert.NotNull(root.Faces[0].FrontMaterial);
        // The added triangle comes second, and its first point keeps z 50 as given.
        Assert.Equal(50, root.Faces[1].Points[0].z);
        Assert.DoesNotContain(root.SubInstances, i => i.Id == new ExportId(chair.Id));
    }

    [Fact]
    public void UndoAndRedoSendTheWorldBackAndAbortSendsNothing()
    {
        var (harness, model) = Start();
        // Settled outside Sent so the add is not part of the undo capture.
        model.Operation("Add", () => model.HostEntities.AddFace(Triangle));
        harness.Settle();

        var undone = Sent(harness, () => model.Undo());
        Assert.Single(Root(harness).Faces);
        var redone = Sent(harness, () => model.Redo());
        Assert.Equal(2, Root(harness).Faces.Length);
        var aborted = Sent(harness, () =>
        {
            model.StartOperation("Add", false);
            model.HostEntities.AddFace(Triangle);
            model.AbortOperation();
            // An empty committed operation follows the abort to show that neither a rolled-back
            // change nor a commit with no changes sends a world.
            model.Operation("Empty", () => { });
        });

        // The first 30 characters cover the instance and face counts: undo drops the added face
        // from 3 to 2, redo brings it back, and the chair keeps the instance count at 2.
        Assert.Equal(["SetWorld: 2 instances, 2 faces"], undone.Select(l => l[..30]));
        Assert.Equal(["SetWorld: 2 instances, 3 faces"], redone.Select(l => l[..30]));
        Assert.Empty(aborted);
        Assert.Equal(2, Root(harness).Faces.Length);
    }

    [Fact]
    public void ChangedMaterialIsParsedAgainAndRemovedOneLeaves()
    {
        var (harness, model) = Start();
        var red = model.HostMaterials["Red"]!;
        var blue = model.HostMaterials["Blue"]!;

        // The color is given on a 0 to 1 scale and must reach the material snapshot unchanged
        // after the material is parsed again.
        model.Operation("Paint", () => red.Color = new dvec3(0, 1, 0));
        model.Operation("Purge", () => model.HostMaterials.Remove(blue));
        harness.Settle();

        var materials = harness.Container.Resolve<IModifiableMaterialsCollection>().CreateSnapshot().Materials.Values;
        // Removing Blue leaves Red as the only material.
        Assert.Equal(new dvec3(0, 1, 0), Assert.Single(materials).Material.Color);
    }

    [Fact]
    public void CameraSyncSendsTheCameraOnlyWhileOn()
    {
        var (harness, model) = Start();
        var view = model.HostView;

        // The command toggles: the first click turns camera sync on, and clicking the same title
        // again turns it off.
        var on = Sent(harness, () => harness.Host.ClickCommand(Commands.CameraSync_Title));
        var moved = Sent(harness, () => view.SetCamera(new dvec3(100, 100, 100), dvec3.Zero, dvec3.UnitZ));
        var off = Sent(harness, () => harness.Host.ClickCommand(Commands.CameraSync_Title));
        var movedOff = Sent(harness, () => view.SetCamera(new dvec3(0, 100, 100), dvec3.Zero, dvec3.UnitZ));

        // Turning sync on sends the state and then the current camera; the camera line is reduced
        // to its name since its details depend on the starting view.
        Assert.Equal(["SetCameraSyncState: True", "SetCamera"], on.Select(l => l.Split(':')[0] == "SetCamera" ? "SetCamera" : l));
        // Host inches become renderer meters with the axes swapped: host (100, 100, 100) maps to
        // (x, z, -y) times 0.0254, giving (2.54, 2.54, -2.54).
        Assert.Contains(moved, l => l.StartsWith("SetCamera: perspective fov 35, position (2.54, 2.54, -2.54)"));
        Assert.Equal(["SetCameraSyncState: False"], off);
        Assert.DoesNotContain(movedOff, l => l.StartsWith("SetCamera"));
    }

    [Fact]
    public void SunIsSentForTimeDateAndDisplayShadowsOnly()
    {
        var (harness, model) = Start();
        // The session is cast so the test can call OnShadowInfoChanged directly and raise change
        // types the host model does not trigger by itself.
        var session = (SketchupRenderingSession)harness.Renderer.Session!;
        var shadowInfo = model.HostShadowInfo;

        var time = Sent(harness, () => shadowInfo.Time = new DateTime(2024, 6, 21, 9, 0, 0));
        var others = Sent(harness, () =>
        {
            foreach (var type in new[] { ShadowInfoChangeType.Light, ShadowInfoChangeType.Dark, ShadowInfoChangeType.DisplayOnFaces })
            {
                session.OnShadowInfoChanged(shadowInfo, type);
            }
        });
        var display = Sent(harness, () => session.OnShadowInfoChanged(shadowInfo, ShadowInfoChangeType.DisplayShadows));

        // Setting only the time sends a full sun position, with the time formatted to the minute.
        Assert.Equal(["SetSunPosition: latitude 40.018, longitude -105.275, time 2024-06-21 09:00, north 0"], time);
        // Light, dark and face-shadow changes do not move the sun, so nothing is sent for them.
        Assert.Empty(others);
        Assert.Single(display, l => l.StartsWith("SetSunPosition"));
    }

    [Fact]
    public void SectionCutsAreSentWhenChangedWhileLiveUpdatesAreOn()
    {
        var (harness, model) = Start();
        var options = model.HostRenderingOptions;

        // Turning section cuts off sends an explicit none rather than nothing.
        var off = Sent(harness, () => options.DisplaySectionCuts = false);
        var paused = Sent(harness, () =>
        {
            harness.Host.ClickCommand(Commands.LiveUpdates_Title);
            options.DisplaySectionCuts = true;
        });
        var resumed = Sent(harness, () => harness.Host.ClickCommand(Commands.LiveUpdates_Title));

        Assert.Equal(["SetSectionPlane: none"], off);
        // While live updates are paused, the re-enabled section cuts are held back and only the
        // paused state is sent.
        Assert.Equal(["SetAreLiveUpdatesRequested: False"], paused);
        // On resume the held plane is sent before the resumed state. The host plane at z 80
        // becomes a normal along renderer y with d = -(80 × 0.0254) = -2.032.
        Assert.Equal(["SetSectionPlane: normal (0, 1, -0), d -2.032", "SetAreLiveUpdatesRequested: True"], resumed);
    }

    [Fact]
    public void HidingALayerAndEditingInsideAGroupReachTheWorld()
    {
        var harness = new PluginHarness();
        // The group sits on the Trees layer, and its column-major transformation carries a
        // translation of 200 along x in the last four values.
        var model = harness.Open("""
            {
              "layers": [{ "name": "Trees" }],
              "entities": [{ "type": "group", "layer": "Trees", "transformation": [1,0,0,0, 0,1,0,0, 0,0,1,0, 200,0,0,1],
                             "entities": [{ "type": "face", "points": [[0, 0, 0], [10, 0, 0], [10, 10, 0]] }] }]
            }
            """);
        harness.StartLiveSync();
        var group = model.HostEntities.Items.OfType<HostGroup>().Single();

        model.Operation("Hide", () => model.HostLayers.Items.Single(l => l.Name == "Trees").SetVisible(false));
        harness.Settle();
        // Hiding the layer marks the group's instance hidden rather than removing it from the
        // root.
        Assert.True(Root(harness).SubInstances.Single(i => i.Id == new ExportId(group.Id)).IsHidden);

        // Faces are added through the group's own definition while it is open for edit, so the
        // change must reach the nested definition.
        model.OpenForEdit(group);
        model.Operation("Add", () => group.Definition.Entities.AddFace(Triangle));
        harness.Settle();

        var inGroup = Root(harness).SubInstances.Single(i => i.Id == new ExportId(group.Id)).Definition.Faces;
        Assert.Equal(2, inGroup.Length);
        // The new face keeps its local coordinates (0, 0, 50) inside the group definition; the
        // group's 200 x offset is not applied to the points.
        Assert.Equal((0f, 0f, 50f), (inGroup[1].Points[0].x, inGroup[1].Points[0].y, inGroup[1].Points[0].z));
    }
}
