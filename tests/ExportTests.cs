/*
 * Checks what live sync hands the renderer for one fixed model: the root definition's faces, its
 * sub-instances and the materials collection. This covers unit and axis conversion, shared
 * definitions, hidden geometry and texture pixels. Start begins a session and reads the world tree
 * and a materials snapshot from the container, and the second test runs it twice to show that ids
 * stay the same across sessions.
 */
using Eltador.Bootstrapping;
using Eltador.Cad.ExportedWorld;
using Eltador.Cad.Materials;
using Eltador.WorldExport;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tests;

public class ExportTests
{
    // Texture 3x1 RGBA, rows top-down: red, green, half-transparent blue (the alpha channel stays).
    private const string Model = """
        {
          "materials": [
            { "name": "Red", "color": [200, 10, 10] },
            { "name": "Tex", "texture": { "width": 3, "height": 1, "pixels": "/wAA/wD/AP8AAP+A", "sizeInches": [30, 10] } }
          ],
          "layers": [{ "name": "Off", "visible": false }],
          "definitions": [{ "name": "Chair", "entities": [{ "type": "face", "points": [[0, 0, 0], [10, 0, 0], [10, 10, 0]] }] }],
          "entities": [
            { "type": "face", "points": [[0, 0, 0], [100, 0, 0], [100, 50, 0], [0, 50, 0]], "material": "Red" },
            { "type": "face", "points": [[0, 0, 0], [0, 50, 0], [0, 50, 40]], "material": "Tex", "uvs": [[0, 0], [1, 0], [1, 1]] },
            { "type": "instance", "definition": "Chair", "transformation": [1,0,0,0, 0,1,0,0, 0,0,1,0, 20,0,0,1] },
            { "type": "instance", "definition": "Chair", "transformation": [1,0,0,0, 0,1,0,0, 0,0,1,0, 60,0,0,1] },
            { "type": "group", "entities": [{ "type": "face", "points": [[0, 0, 0], [5, 0, 0], [5, 5, 0]] }] },
            { "type": "face", "points": [[200, 0, 0], [210, 0, 0], [210, 10, 0]], "hidden": true },
            { "type": "face", "points": [[300, 0, 0], [310, 0, 0], [310, 10, 0]], "layer": "Off" }
          ]
        }
        """;

    private static (ExportedInstance Root, WorldGraphMaterials Materials) Start(PluginHarness harness)
    {
        harness.StartLiveSync();
        Assert.NotNull(harness.Renderer.Session);
        return (harness.Container.Resolve<IModifiableWorldTree>().RootInstance,
            harness.Container.Resolve<IModifiableMaterialsCollection>().CreateSnapshot());
    }

    [Fact]
    public void StartExportsTheWholeModel()
    {
        var harness = new PluginHarness();
        harness.Open(Model);

        var (root, materials) = Start(harness);

        var faces = root.Definition.Faces;
        Assert.Equal(4, faces.Length);
        // The hidden face and the face on the invisible layer Off are still exported, only flagged
        // IsHidden.
        Assert.Equal(new[] { false, false, true, true }, faces.Select(f => f.IsHidden));
        // (100, 50, 0) inches, Z up -> (x, z, -y) meters, Y up.
        var point = root.Transformation * new dvec4(faces[0].Points[2].x, faces[0].Points[2].y, faces[0].Points[2].z, 1);
        Assert.Equal(2.54, point.x, 6);
        Assert.Equal(0, point.y, 6);
        Assert.Equal(-1.27, point.z, 6);
        // The 4-point face is split into two triangles, which gives six indices.
        Assert.Equal(6, faces[0].TriangleIndices.Length);

        var instances = root.Definition.SubInstances;
        Assert.Equal(4, instances.Length);
        // The two Chair instances share one exported definition, while the group gets its own
        // definition with its one face.
        Assert.Same(instances[0].Definition, instances[1].Definition);
        Assert.Single(instances[2].Definition.Faces);
        // A fourth sub-instance with id ExportId.SpecialSkatterContainer follows the model's own
        // instances.
        Assert.Equal(ExportId.SpecialSkatterContainer, instances[3].Id);

        Assert.Equal(2, materials.Materials.Count);
        Assert.Equal("Red", materials.Materials[faces[0].FrontMaterial!.Value].Material.Name);
        var texture = materials.Materials[faces[1].FrontMaterial!.Value].Material.Texture!;
        Assert.NotNull(faces[1].TextureCoordinates);
        Assert.Equal((3, 1, PixelFormat.BGRA), (texture.PixelWidth, texture.PixelHeight, texture.PixelFormat));
        // Pixels come out in BGRA byte order, so red is 0, 0, 255, 255, and the blue pixel keeps
        // alpha 128.
        Assert.Equal(new byte[] { 0, 0, 255, 255, 0, 255, 0, 255, 255, 0, 0, 128 }, texture.Bitmap);
    }

    [Fact]
    public void ExportingTwiceGivesTheSameIds()
    {
        var harness = new PluginHarness();
        harness.Open(Model);

        var first = Ids(Start(harness));
        // Stopping live sync and settling ends the session before the second Start exports again.
        harness.Renderer.StopLiveSync();
        harness.Settle();
        var second = Ids(Start(harness));

        // Equal arrays mean every instance, definition, face and material id is derived the same
        // way on each export.
        Assert.Equal(first, second);
    }

    private static long[] Ids((ExportedInstance Root, WorldGraphMaterials Materials) world)
    {
        // Walks the tree depth first: instance id, definition id, each face id with its front
        // material (0 if none), then the sub-instances, so the array order follows the tree.
        IEnumerable<long> Of(ExportedInstance instance) =>
            new[] { instance.Id.Value, instance.Definition.Id.Value }
                .Concat(instance.Definition.Faces.SelectMany(f => new[] { f.Id.Value, f.FrontMaterial?.Value ?? 0 }))
                .Concat(instance.Definition.SubInstances.SelectMany(Of));
        // Material keys are appended last, and comparing whole arrays checks their order as well
        // as their values.
        return Of(world.Root).Concat(world.Materials.Materials.Keys.Select(k => k.Value)).ToArray();
    }
}
