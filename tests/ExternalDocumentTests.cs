/*
 * Tests external documents, which are model parts saved to a separate file and shown in the model
 * as a proxy definition whose Eltador.Proxy attributes hold the file name. Through a PluginHarness
 * the tests check saving a definition out, placing a file back, rebuilding the proxy when the file
 * changes, sending the linked file's faces and materials to the renderer, and resolving a relative
 * file name. Files are written next to the opened model or in a temp folder, and file changes are
 * awaited by pumping the host.
 */
using Eltador.Bootstrapping;
using Eltador.Cad.CustomObjects;
using Eltador.Cad.ExportedWorld;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.SketchupApi.Host;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.WorldExport;
using System.Text.Json;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tests;

public class ExternalDocumentTests
{
    /// <summary>
    /// The seat is 20 × 20 in at z = 0 and the back is 36 in high at x = 0, so the definition's
    /// bounds run from (0, 0, 0) to (20, 20, 36).
    /// </summary>
    private const string Chair = """
        { "definitions": [ { "name": "Chair", "entities": [
            { "type": "face", "points": [[0, 0, 0], [20, 0, 0], [20, 20, 0], [0, 20, 0]] },
            { "type": "face", "points": [[0, 0, 0], [0, 20, 0], [0, 20, 36], [0, 0, 36]] } ] } ],
          "entities": [ { "type": "instance", "definition": "Chair" } ] }
        """;

    private static string Box(int height) => $$"""
        { "entities": [ { "type": "face", "points": [[0, 0, 0], [40, 0, 0], [40, 30, {{height}}], [0, 30, {{height}}]] } ] }
        """;

    [Fact]
    public void SavingOutThenPlacingBackGivesTheSameBounds()
    {
        var harness = new PluginHarness();
        var model = harness.Open(Chair);
        var customObjects = harness.Container.Resolve<SketchupCustomObjects>();
        var chair = model.Definitions().Single();
        var bounds = chair.Bounds;
        var file = Path.Combine(Path.GetDirectoryName(model.Path)!, "chair.json");
        var document = harness.Cad.Documents.ActiveDocument!;
        string instanceId = model.Entities.Single().Id.Value.ToString();

        // An instance id is refused; only a definition's id can be saved out.
        Assert.Throws<ArgumentException>(() => harness.Call(() => customObjects.SaveNativeObjectAsExternalDocumentAsync(document, instanceId, file)));
        harness.Call(() => customObjects.SaveNativeObjectAsExternalDocumentAsync(document, chair.Id.Value.ToString(), file));
        harness.Call(() => customObjects.PlaceNewObjectAsync(new ExternalDocument { Filepath = file }));

        var placed = model.Definitions().Last();
        // After saving, the chair becomes a proxy: its faces are gone, and 12 edges, as many as a
        // box has, outline the same bounds.
        Assert.Equal(12, chair.Entities.OfType<HostEdge>().Count());
        Assert.Empty(chair.Entities.OfType<IFace>());
        Assert.Equal(file, chair.AttributeDictionary("Eltador.Proxy", false)!["FileName"]);
        // A definition that is already a proxy cannot be saved out again.
        Assert.False(customObjects.CanSaveAsExternalDocument(chair));
        Assert.Equal(bounds, chair.Bounds);
        Assert.Equal(bounds, placed.Bounds);
        // The placed definition reads back as an ExternalDocument pointing at the same file.
        Assert.Equal(new ExternalDocument { Filepath = file }, harness.Container.Resolve<CustomObjectSerializer>().Read(placed));
    }

    [Fact]
    public void TheProxyIsRebuiltWhenTheLinkedFileChanges()
    {
        var harness = new PluginHarness();
        var model = harness.Open("""{ "entities": [] }""");
        var file = Path.Combine(Path.GetDirectoryName(model.Path)!, "box.json");
        File.WriteAllText(file, Box(20));
        harness.Call(() => harness.Cad.CustomObjects.PlaceNewObjectAsync(new ExternalDocument { Filepath = file }));
        var proxy = model.Definitions().Single();

        // Rewriting the file raises the box's top from 20 to 80 in; the rebuild is not immediate,
        // so the host is pumped for up to 10 s.
        File.WriteAllText(file, Box(80));

        Assert.True(harness.Host.PumpUntil(() => proxy.Bounds.Item2.z == 80, TimeSpan.FromSeconds(10)));
        Assert.Equal(new dvec3(40, 30, 80), proxy.Bounds.Item2);
        Assert.Equal(12, proxy.Entities.OfType<HostEdge>().Count());
    }

    [Fact]
    public void TheLinkedFilesFacesAndMaterialsReachTheRendererAlsoAfterAChange()
    {
        var harness = new PluginHarness();
        string Face(int z, string material) => $$"""{ "type": "face", "material": "{{material}}", "points": [[0, 0, {{z}}], [40, 0, {{z}}], [40, 30, {{z}}]] }""";
        // The file goes in a temp folder apart from the model, so the proxy holds an absolute
        // path, which JsonSerializer.Serialize escapes as a JSON string.
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "box.json");
        File.WriteAllText(file, $$"""{ "materials": [{ "name": "Green" }], "entities": [ {{Face(0, "Green")}}, {{Face(10, "Green")}}, {{Face(20, "Green")}} ] }""");
        harness.Open($$"""
            { "definitions": [ { "name": "Proxy", "entities": [], "attributes": { "Eltador.Proxy": { "FileName": {{JsonSerializer.Serialize(file)}} } } } ],
              "entities": [ { "type": "instance", "definition": "Proxy" } ] }
            """);
        var world = harness.Container.Resolve<IModifiableWorldTree>();
        var materials = harness.Container.Resolve<IModifiableMaterialsCollection>();
        // Skips the special container instance, so only the proxy's exported definition is
        // examined.
        ExportedFace[] ProxyFaces() => world.RootInstance.Definition.SubInstances.Single(i => i.Id != ExportId.SpecialSkatterContainer).Definition.Faces;

        harness.StartLiveSync();

        Assert.Equal(3, ProxyFaces().Length);
        // Each face's front material must already be in the renderer's materials collection.
        Assert.All(ProxyFaces(), f => Assert.Contains(f.FrontMaterial!.Value, materials.CreateSnapshot().Materials.Keys));

        File.WriteAllText(file, $$"""
            { "materials": [{ "name": "Green" }, { "name": "Blue" }],
              "entities": [ {{Face(0, "Green")}}, {{Face(10, "Green")}}, {{Face(20, "Green")}}, {{Face(30, "Blue")}} ] }
            """);

        // The added Blue face must arrive with its new material registered as well.
        Assert.True(harness.Host.PumpUntil(() => ProxyFaces().Length == 4, TimeSpan.FromSeconds(10)));
        Assert.All(ProxyFaces(), f => Assert.Contains(f.FrontMaterial!.Value, materials.CreateSnapshot().Materials.Keys));
    }

    [Fact]
    public void ARelativePathResolvesAgainstTheModelsFolder()
    {
        var harness = new PluginHarness();
        var model = harness.Open("""
            { "definitions": [ { "name": "Proxy", "entities": [], "attributes": { "Eltador.Proxy": { "FileName": "box.json" } } } ] }
            """);
        var serializer = harness.Container.Resolve<SerializedExternalDocumentAttributesSerializer>();
        var proxy = model.Definitions().Single();

        // While there is no box.json beside the model, the stored relative name comes back
        // unchanged.
        Assert.Equal("box.json", serializer.ReadFrom(proxy));
        var file = Path.Combine(Path.GetDirectoryName(model.Path)!, "box.json");
        File.WriteAllText(file, Box(20));
        // Once the file exists in the model's folder, the name resolves to its full path.
        Assert.Equal(file, serializer.ReadFrom(proxy));
    }
}
