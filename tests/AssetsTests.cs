/*
 * Drives asset placement through a PluginHarness with an empty model, both by the placement
 * strategy and by renderer-session insert operations that carry their own transforms. Each asset
 * is one triangle in renderer meters. At maps a placed vertex back to SketchUp inches, so the
 * tests can check the unit and axis conversion, definition reuse, progress reports, stored
 * parametric options and undo.
 */
using Eltador.Cad.Assets;
using Eltador.Sketchup.SketchupApi.Host;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tests;

public class AssetsTests
{
    private const string Empty = """{ "entities": [] }""";

    // A triangle in renderer meters, Y up: (0, 1, 0) is one meter above the origin.
    private static PlaceableAsset Asset(string name, Guid id, AssetSourceType source = AssetSourceType.Remote) => new()
    {
        Name = name, Id = id, AssetSource = source,
        Points = [new vec3(0, 0, 0), new vec3(1, 0, 0), new vec3(0, 1, 0)], TriangleIndices = [0, 1, 2]
    };

    /// <summary>
    /// Takes the single face of the instance's definition, transforms the chosen vertex by the
    /// instance transformation and drops w, which gives model-space inches.
    /// </summary>
    private static dvec3 At(HostComponentInstance instance, int vertex) =>
        (instance.Transformation * new dvec4(instance.Definition.Entities.Items.OfType<HostFace>().Single().Vertices[vertex], 1)).xyz;

    private static void AssertNear(dvec3 expected, dvec3 actual) => Assert.True((expected - actual).Length < 1e-6, $"{actual} != {expected}");

    [Fact]
    public void PlacingTwiceReusesTheDefinitionAndAnotherSourceGetsItsOwn()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Empty);
        var placed = new List<string>();
        harness.Cad.Assets.AssetPlaced += (s, e) => placed.Add(e.Asset.Name);
        var strategy = Assert.Single(harness.Cad.Assets.PlacementStrategies);
        var id = Guid.NewGuid();

        harness.Call(() => strategy.PlaceAssetAsync(Asset("Chair", id)));
        harness.Call(() => strategy.PlaceAssetAsync(Asset("Chair", id)));
        harness.Settle();

        // The id and source are the same both times, so both placements share one definition and
        // only the instance count grows.
        var chair = Assert.Single(model.HostDefinitions);
        Assert.Equal(2, model.HostEntities.Items.OfType<HostComponentInstance>().Count(i => i.Definition == chair));
        Assert.Equal(new[] { "Chair", "Chair" }, placed);
        // Vertex 2 is (0, 1, 0) m with Y up, which is 1 m up SketchUp's Z: 1 / 0.0254 =
        // 39.37007874 in.
        AssertNear(new dvec3(0, 0, 39.37007874), At(model.HostEntities.Items.OfType<HostComponentInstance>().First(), 2));

        // The same id with a Local source gets a second definition instead of reusing the first.
        harness.Call(() => strategy.PlaceAssetAsync(Asset("Chair", id, AssetSourceType.Local)));

        Assert.Equal(2, model.HostDefinitions.Count);
    }

    private class Reports : List<int>, IProgress<int>
    {
        public void Report(int value) => Add(value);
    }

    [Fact]
    public void OperationsInsertAssetsWhereTheRendererPutsThemInOneUndoStep()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Empty);
        harness.StartLiveSync();
        var progress = new Reports();
        var moved = dmat4.Translate(new dvec3(1, 0, 0));
        // A quarter turn about Y maps (x, y, z) to (z, y, -x), and the result is then moved 2 m
        // along -Z.
        var turned = dmat4.Translate(new dvec3(0, 0, -2)) * dmat4.Rotate(Math.PI / 2, new dvec3(0, 1, 0));

        var results = harness.Call(() => harness.Renderer.Session!.ExecuteAssetOperationsAsync(progress,
            new InsertAssetOperation { Asset = Asset("Table", Guid.NewGuid()), Transformation = moved, ParametricOptions = "{\"legs\":4}" },
            new InsertAssetOperation { Asset = Asset("Chair", Guid.NewGuid()), Transformation = turned }));

        var instances = model.HostEntities.Items.OfType<HostComponentInstance>().ToArray();
        Assert.Equal(instances.Select(i => i.Id.Value.ToString()), results.Select(r => r.NativeObjectId));
        // There are two operations, so progress is reported as 50 and then 100.
        Assert.Equal(new[] { 50, 100 }, progress);
        // Renderer (x, y, z) meters is SketchUp (x, -z, y) inches.
        AssertNear(new dvec3(78.74015748, 0, 0), At(instances[0], 1));
        AssertNear(new dvec3(39.37007874, 0, 39.37007874), At(instances[0], 2));
        // Chair vertex 1 (1, 0, 0) turns to (0, 0, -1), moves to (0, 0, -3) m and becomes (0, 3,
        // 0) m, which is 118.11 in.
        AssertNear(new dvec3(0, 118.11023622, 0), At(instances[1], 1));
        AssertNear(new dvec3(0, 78.74015748, 39.37007874), At(instances[1], 2));
        Assert.Equal("{\"legs\":4}", instances[0].AttributeDictionary("Eltador.ParametricOptions", false)?["Data"]);
        // Without ParametricOptions the dictionary is still written, holding an empty string.
        Assert.Equal("", instances[1].AttributeDictionary("Eltador.ParametricOptions", false)?["Data"]);

        // A single undo removes both instances and both definitions, so the operations form one
        // undo step.
        model.Undo();

        Assert.Empty(model.HostEntities.Items);
        Assert.Empty(model.HostDefinitions);
    }
}
