/*
 * Checks the CAD materials interface over a host model that starts with one Red material. It
 * covers importing, writing and reading materials, host-side changes surfacing as events, and
 * refusal once the document is closed. The constructor subscribes every material event into a
 * shared queue, so each test asserts on the exact sequence of event strings. Because xUnit builds
 * a new class instance per test, each test starts from a fresh harness and an empty queue.
 */
using System.Collections.Concurrent;
using Eltador.Cad;
using Eltador.Cad.Documents;
using Eltador.Cad.Materials;
using Eltador.Sketchup.SketchupApi.Host;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tests;

public class MaterialsTests
{
    private const string Model = """{ "materials": [{ "name": "Red", "color": [255, 0, 0] }], "entities": [] }""";

    private readonly PluginHarness _harness = new();
    /// <summary>
    /// A concurrent queue because the events may be raised on threads other than the test's.
    /// </summary>
    private readonly ConcurrentQueue<string> _events = new();
    private readonly HostModel _model;
    private readonly ICadDocument _document;

    public MaterialsTests()
    {
        _model = _harness.Open(Model);
        _document = _harness.Cad.Documents.ActiveDocument!;
        var materials = _harness.Cad.Materials;
        materials.MaterialAdded += (_, e) => _events.Enqueue("added " + e.Material.Name);
        materials.MaterialRemoved += (_, e) => _events.Enqueue("removed " + e.Material.Name);
        materials.MaterialChanged += (_, e) => _events.Enqueue("changed " + e.Material.Name);
        materials.SelectedMaterialChanged += (_, e) => _events.Enqueue("selected " + e.SelectedMaterial?.Name);
    }

    /// <summary>
    /// Lists all materials of the open document and picks one by exact name; Single throws if the
    /// name is missing or repeated.
    /// </summary>
    private ICadMaterial Get(string name) =>
        _harness.Call(() => _harness.Cad.Materials.GetAllMaterialsAsync(_document)).Single(m => m.Name == name);

    [Fact]
    public void ImportAddsANewNameAndOverwritesAnExistingOneInAnyCaseAsOneUndoStep()
    {
        var materials = _harness.Cad.Materials;

        var (added, addResult) = _harness.Call(() => materials.ImportMaterialAsync(_document, "Steel", new Material { Color = new dvec3(0, 0, 1) }));
        // A new name is added and also becomes the selected material.
        Assert.Equal(new[] { "added Steel", "selected Steel" }, _events);
        _events.Clear();
        // The lowercase name matches the existing Steel, so the second import overwrites it
        // instead of adding a second material.
        var (overwritten, overwriteResult) = _harness.Call(() => materials.ImportMaterialAsync(_document, "steel", new Material { Color = new dvec3(0, 1, 0) }));

        Assert.Equal((MaterialImportResult.Added, MaterialImportResult.Overwritten), (addResult, overwriteResult));
        // The overwrite returns the same material object, and the host keeps the original spelling
        // Steel.
        Assert.Same(added, overwritten);
        Assert.Equal(new[] { "Red", "Steel" }, _model.HostMaterials.Items.Select(m => m.Name));
        Assert.Same(_model.HostMaterials["Steel"], _model.Materials.Current);
        Assert.DoesNotContain("added Steel", _events);
        Assert.Single(_events, "selected Steel");
        _model.Undo();
        Assert.Equal(new dvec3(0, 0, 1), _model.HostMaterials["Steel"]!.Color);
        // Each import is its own undo step: the first undo restores the blue color, and the second
        // removes Steel entirely.
        _model.Undo();
        Assert.Null(_model.HostMaterials["Steel"]);
    }

    [Fact]
    public void AWrittenMaterialReadsBackEqualAndTheWriteIsOneUndoStep()
    {
        var red = Get("Red");
        var original = _harness.Call(red.ReadAsync);
        // Six bytes hold a 2 by 1 BGR bitmap, three bytes per pixel.
        var texture = new BitmapTextureSource
        {
            PixelFormat = PixelFormat.BGR, Bitmap = [1, 2, 3, 4, 5, 6], FilenameHint = "wood.png", PixelWidth = 2, PixelHeight = 1
        };
        var written = original with
        {
            Color = new dvec3(0, 1, 0), Opacity = 0.4, Texture = texture, TextureSize = new dvec2(2, 0.5), Kind = MaterialKind.Water,
            Glossiness = 0.7, BumpMapKind = BumpMapKind.Normal, BumpMapStrength = 2, BumpMapPath = "/maps/n.png", EmissiveColor = new dvec3(1, 0, 0)
        };

        _harness.Call(() => red.WriteAsync(written));
        var read = _harness.Call(red.ReadAsync);

        // The texture is nulled on both sides because its byte array would compare by reference;
        // its bytes are compared separately on the next line.
        Assert.Equal(written with { Texture = null }, read with { Texture = null });
        Assert.Equal(texture.Bitmap, read.Texture!.Bitmap);
        Assert.Contains("changed Red", _events);
        _model.Undo();
        // A single undo brings back every field, so the whole write counts as one step.
        Assert.Equal(original, _harness.Call(red.ReadAsync));
    }

    [Fact]
    public void SketchupChangesRaiseTheirEvents()
    {
        _model.Operation("Add", () => _model.HostMaterials.AddMaterial("Wood"));
        _harness.Settle();
        Assert.Equal(new[] { "added Wood" }, _events);
        _events.Clear();
        var wood = _model.HostMaterials["Wood"]!;
        // The glossiness is stored as text in the attribute dictionary and must be read back as
        // the number 0.3.
        _model.Operation("Attribute", () => wood.AttributeDictionary("Eltador.Material", true)!["Glossiness"] = "0.3");
        _model.Materials.Current = wood;
        _harness.Settle();
        // Distinct is used because a change may be reported more than once.
        Assert.Equal(new[] { "changed Wood", "selected Wood" }, _events.Distinct());
        Assert.Equal(0.3, _harness.Call(Get("Wood").ReadAsync).Glossiness);
        _events.Clear();
        var cadWood = Get("Wood");
        _model.Operation("Delete", () => _model.HostMaterials.Remove(wood));
        _harness.Settle();

        Assert.Equal(new[] { "removed Wood" }, _events);
        // A material object taken before deletion can no longer be read once its host material is
        // gone.
        Assert.Throws<ObjectInvalidException>(() => _harness.Call(cadWood.ReadAsync));
    }

    [Fact]
    public void AClosedDocumentIsRefused()
    {
        var red = Get("Red");

        _harness.Host.CloseModel(_model);
        _harness.Settle();

        Assert.Throws<DocumentClosedException>(() => _harness.Call(() => _harness.Cad.Materials.GetAllMaterialsAsync(_document)));
        // Once the model closes, both listing and reading an already obtained material are
        // refused.
        Assert.Throws<DocumentClosedException>(() => _harness.Call(red.ReadAsync));
    }
}
