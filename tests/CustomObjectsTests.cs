/*
 * Exercises custom objects (lights and sounds) end to end through a PluginHarness: the serializer
 * that stores them in a definition, placement by simulated clicks in a room model, dragging edit
 * handles, changing an object's kind, and cancelling placement. Points are picked in model inches,
 * projected through the host view to rounded screen pixels and then sent to the host as mouse
 * events. The tests also check that one placement or one drag is a single undo step, and that with
 * live sync on the renderer's world tree holds the new content.
 */
using Eltador.Bootstrapping;
using Eltador.Cad.CustomObjects;
using Eltador.Cad.ExportedWorld;
using Eltador.Sketchup.Plugin.Tools;
using Eltador.Sketchup.SketchupApi.Host;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.WorldExport;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tests;

public class CustomObjectsTests
{
    // A floor and a wall at y = 200, seen from the front and above.
    private const string Room = """
        { "entities": [
            { "type": "face", "points": [[-500, -500, 0], [500, -500, 0], [500, 500, 0], [-500, 500, 0]] },
            { "type": "face", "points": [[-500, 200, 0], [500, 200, 0], [500, 200, 300], [-500, 200, 300]] } ],
          "camera": { "eye": [0, -600, 600], "target": [0, 0, 0], "up": [0, 0, 1], "perspective": true, "fieldOfView": 35 } }
        """;

    [Fact]
    public void SerializerRoundTripsEveryKindWithLengthsInInches()
    {
        var serializer = new PluginHarness().Container.Resolve<CustomObjectSerializer>();
        var model = new HostModel();
        // Lengths are given in meters here; the stored form holds them in inches.
        CustomObject[] objects =
        [
            new SpotLight { LuminousIntensity = 100, BeamAngle = 0.8 },
            new IesLight { LuminousIntensity = 10, IesFileContent = "IESNA:LM-63", FilenameHint = "a.ies" },
            new LinearLight { LuminousIntensity = 20, Length = 1.5 },
            new RectangularLight { LuminousPower = 30, Length = 1, Width = 0.5 },
            new DiskLight { LuminousPower = 40, LightSourceRadius = 0.254 },
            new SphericalLight { LuminousIntensity = 50, LightSourceRadius = 0.05 },
            new Sound { Volume = 0.5, SoundFilepath = "/x.wav", DistanceAtFullVolume = 1, DistanceAtZeroVolume = 5 },
        ];

        foreach (var data in objects)
        {
            // Each kind gets a fresh definition, so Stored(index) below finds each one in creation
            // order.
            var definition = model.CreateDefinition("object");
            serializer.Write(definition, data);

            Assert.Equal(data, serializer.Read(definition));
            // Writing also builds faces in the definition, so every kind gets some geometry.
            Assert.NotEmpty(definition.Entities.OfType<IFace>());
        }

        string Stored(int index) => model.Definitions().ElementAt(index).AttributeDictionary("Eltador.Light", false)!["Data"]!;
        // Index 2 is the linear light: 1.5 m / 0.0254 = 59.055... in.
        Assert.Contains("<Length>59.05", Stored(2));
        // The disk light's 0.254 m radius is exactly 10 in, and ToContent turns it back into 0.254
        // m for the renderer.
        Assert.Contains("<LightSourceRadius>10</LightSourceRadius>", Stored(4));
        Assert.Equal(0.254, ((ExportedDiskLight)serializer.ToContent(objects[4])).LightSourceRadius, 9);
    }

    [Fact]
    public void TwoClicksPlaceASpotLightInOneUndoStepAndTheRendererGetsIt()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Room);
        harness.StartLiveSync();
        var changes = new List<CustomObject?>();
        harness.Cad.CustomObjects.SelectedObjectChanged += (s, e) => changes.Add(e.CustomObjectData);
        var spot = new SpotLight { LuminousIntensity = 100, BeamAngle = 0.8 };

        harness.Call(() => harness.Cad.CustomObjects.PlaceNewObjectAsync(spot));
        // The first click, on the wall at (0, 200, 150), fixes the light's position; the second,
        // on the floor, completes placement.
        Click(harness, model, new dvec3(0, 200, 150));
        Click(harness, model, new dvec3(0, 0, 0));

        var instance = model.Entities.OfType<IComponentInstance>().Single();
        Assert.Equal(spot, harness.Container.Resolve<CustomObjectSerializer>().Read(instance.Definition));
        // Column3 of the transformation is its translation, which must lie within 1 in of the
        // first click.
        Assert.InRange((instance.Transformation.Column3.xyz - new dvec3(0, 200, 150)).Length, 0, 1);
        // After placement the edit tool takes over.
        Assert.IsType<EditCustomObjectTool>(model.ActiveTool);
        var world = harness.Container.Resolve<IModifiableWorldTree>();
        // Live sync exported the definition under its own id, with intensity 100.
        Assert.Equal(100, ((ExportedSpotLight)world.GetDefinition(new ExportId(instance.Definition.Id)).Content!).Intensity);
        Assert.Equal(spot, changes.Last());

        model.Undo();
        harness.Settle();
        Assert.Empty(model.Entities.OfType<IComponentInstance>());
        // Undo removes the instance, and the selection event then reports null.
        Assert.Null(changes.Last());
    }

    [Fact]
    public void DraggingTheResizeHandleSavesTheNewLength()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Room);
        harness.Call(() => harness.Cad.CustomObjects.PlaceNewObjectAsync(new RectangularLight { LuminousPower = 100, Length = 1, Width = 0.5 }));
        Click(harness, model, new dvec3(0, 200, 150));
        Click(harness, model, new dvec3(0, 0, 0));
        var instance = model.Entities.OfType<IComponentInstance>().Single();
        var serializer = harness.Container.Resolve<CustomObjectSerializer>();

        // The length handle sits at the end of the local Y axis, half the length (1 m) from the center.
        var handle = (instance.Transformation * new dvec4(0, 39.37 / 2, 0, 1)).xyz;
        // This is a direction (w = 0), so the translation is ignored and only the rotation
        // applies.
        var axis = (instance.Transformation * new dvec4(0, 1, 0, 0)).xyz;
        var (x, y) = Screen(model, handle);
        // The drag is 20 in along the axis: 1 m + 20 × 0.0254 = 1.508 m, inside the 1.45 to 1.55
        // range when the axis is unit length.
        var (x2, y2) = Screen(model, handle + axis * 20);
        harness.Host.LeftButtonDown(x, y);
        harness.Host.MouseMove(x2, y2);
        harness.Host.LeftButtonUp(x2, y2);
        harness.Settle();

        var length = ((RectangularLight)serializer.Read(instance.Definition)!).Length;
        Assert.InRange(length, 1.45, 1.55);
        // The resize is one undo step, and undoing it restores 1 m.
        model.Undo();
        Assert.Equal(1, ((RectangularLight)serializer.Read(instance.Definition)!).Length, 9);

        // Below 60 in of length the rotation handle sits 15 in out along the local Y axis; dragging it
        // about the local Z axis turns the light and leaves its length. Seen from 100 in behind the light.
        var center = instance.Transformation.Column3.xyz;
        // Puts the eye 100 in beyond the center, on the line from the origin through it, looking
        // back at the center with Z up.
        model.HostView.SetCamera(center + center.Normalized * 100, center, dvec3.UnitZ);
        var rotationHandle = (instance.Transformation * new dvec4(0, 15, 0, 1)).xyz;
        // The drag runs sideways along local X, so it sweeps around local Z.
        var side = (instance.Transformation * new dvec4(15, 0, 0, 0)).xyz;
        (x, y) = Screen(model, rotationHandle);
        (x2, y2) = Screen(model, rotationHandle + side);
        harness.Host.LeftButtonDown(x, y);
        harness.Host.MouseMove(x2, y2);
        harness.Host.LeftButtonUp(x2, y2);
        harness.Settle();

        Assert.Equal(1, ((RectangularLight)serializer.Read(instance.Definition)!).Length, 9);
        // A dot product inside ±0.95 means local Y turned by between about 18 and 162 degrees
        // (acos 0.95 ≈ 18.2°).
        Assert.InRange(dvec3.Dot((instance.Transformation * new dvec4(0, 1, 0, 0)).xyz.Normalized, axis.Normalized), -0.95, 0.95);
    }

    [Fact]
    public void ChangingTheKindIsRefusedExceptBetweenSpotAndIes()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Room);
        var customObjects = harness.Cad.CustomObjects;
        harness.Call(() => customObjects.PlaceNewObjectAsync(new Sound { Volume = 1, SoundFilepath = "/x.wav", DistanceAtZeroVolume = 5 }));
        // One click is enough to place the sound, unlike the two-click spot light.
        Click(harness, model, new dvec3(0, 0, 0));

        // A sound cannot be rewritten as a spot light, and the refusal comes out of Call as an
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => harness.Call(() => customObjects.WriteSelectedObjectAsync(new SpotLight { BeamAngle = 1 })));

        harness.Call(() => customObjects.PlaceNewObjectAsync(new SpotLight { LuminousIntensity = 5, BeamAngle = 1 }));
        Click(harness, model, new dvec3(100, 200, 100));
        Click(harness, model, new dvec3(100, 0, 0));
        var ies = new IesLight { LuminousIntensity = 5, IesFileContent = "IESNA", FilenameHint = "b.ies" };
        // The spot just placed is the selected object, and rewriting it as an IES light is the
        // allowed change.
        harness.Call(() => customObjects.WriteSelectedObjectAsync(ies));
        Assert.Equal(ies, harness.Container.Resolve<CustomObjectSerializer>().Read(model.Entities.OfType<IComponentInstance>().Last().Definition));
    }

    private static (int X, int Y) Screen(HostModel model, dvec3 point)
    {
        // Projects a model point to view coordinates and rounds each coordinate to the nearest
        // pixel.
        var screen = model.HostView.Screen(point);
        return ((int)Math.Round(screen.x), (int)Math.Round(screen.y));
    }

    private static void Click(PluginHarness harness, HostModel model, dvec3 point)
    {
        var (x, y) = Screen(model, point);
        harness.Host.MouseMove(x, y);
        harness.Host.LeftClick(x, y);
        harness.Settle();
    }

    [Fact]
    public void EscapeDuringPlacementCreatesNothing()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Room);

        harness.Call(() => harness.Cad.CustomObjects.PlaceNewObjectAsync(new SpotLight { LuminousIntensity = 100, BeamAngle = 0.8 }));
        Click(harness, model, new dvec3(0, 200, 150));
        // Cancelling after only the first click leaves no tool active and creates no instance.
        harness.Host.Cancel();

        Assert.Null(model.ActiveTool);
        Assert.Empty(model.Entities.OfType<IComponentInstance>());
    }
}
