/*
 * Checks the CAD views interface over host scenes: creating a view from a snapshot, rename and
 * delete events, keeping the internal batch rendering page hidden, and the name length limit. The
 * constructor records view events in a concurrent queue so tests can assert exact sequences.
 */
using System.Collections.Concurrent;
using Eltador.Cad.Documents;
using Eltador.Cad.Views;
using Eltador.Sketchup.SketchupApi.Host;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tests;

public class ViewsTests
{
    /// <summary>
    /// The third page is internal and must never appear as a view or raise events.
    /// </summary>
    private const string Model = """
        { "entities": [], "pages": [{ "name": "Scene 1" }, { "name": "Scene 2" }, { "name": "__Eltador_BatchRendering_Page" }] }
        """;

    private readonly PluginHarness _harness = new();
    private readonly ConcurrentQueue<string> _events = new();
    private readonly HostModel _model;
    private readonly ICadDocument _document;

    public ViewsTests()
    {
        _model = _harness.Open(Model);
        _document = _harness.Cad.Documents.ActiveDocument!;
        var views = _harness.Cad.Views;
        views.ViewAdded += (_, e) => _events.Enqueue("added " + e.View.Name);
        views.ViewRemoved += (_, e) => _events.Enqueue("removed " + e.View.Name);
        views.ViewChanged += (_, e) => _events.Enqueue($"changed {e.OldName} -> {e.View.Name}");
    }

    private IEnumerable<string> ViewNames() => _harness.Call(() => _harness.Cad.Views.GetAllViewsAsync(_document)).Select(v => v.Name);

    [Fact]
    public void ASnapshotBecomesAPageWithItsCameraInInches()
    {
        var camera = new Camera { Position = new dvec3(1, 2, 3), Up = new dvec3(0, 1, 0), IsPerspective = true, FieldOfView = 50 };
        var sun = new PlaceAndTimeSunPosition { Time = new DateTime(2024, 6, 21, 9, 15, 0) };

        _harness.Call(() => _harness.Cad.Views.CreateViewAsync(new ViewportSnapshot { Document = _document, Camera = camera, SunPosition = sun }, "Entrance"));

        Assert.Equal(new[] { "added Entrance" }, _events);
        var page = _model.HostPages["Entrance"]!;
        // Renderer meters map to host inches with the axes swapped: renderer (1, 2, 3) becomes
        // host (1, -3, 2) divided by 0.0254, and up (0, 1, 0) becomes unit Z.
        Assert.True((page.Camera.Eye - new dvec3(1, -3, 2) / 0.0254).Length < 1e-9);
        Assert.Equal((dvec3.Zero, dvec3.UnitZ, 50.0), (page.Camera.Target, page.Camera.Up, page.Camera.FieldOfView));
        Assert.Equal(sun.Time, page.ShadowInfo.Time);
        Assert.Equal(new[] { "Scene 1", "Scene 2", "Entrance" }, ViewNames());
    }

    [Fact]
    public void RenamingAndDeletingScenesRaiseTheirEvents()
    {
        _model.Operation("Rename", () => _model.HostPages.Rename(_model.HostPages["Scene 1"]!, "Garden"));
        _model.Operation("Delete", () => _model.HostPages.Remove(_model.HostPages["Scene 2"]!));
        _harness.Settle();

        // A rename is reported as a change carrying the old name, not as a removal and an
        // addition.
        Assert.Equal(new[] { "changed Scene 1 -> Garden", "removed Scene 2" }, _events);
        Assert.Equal(new[] { "Garden" }, ViewNames());
    }

    [Fact]
    public void TheBatchRenderingPageIsLeftOut()
    {
        _model.Operation("Delete", () => _model.HostPages.Remove(_model.HostPages["__Eltador_BatchRendering_Page"]!));
        _model.Undo();
        _harness.Settle();

        // Deleting and restoring the batch page raises nothing, and the page stays out of the
        // list.
        Assert.Empty(_events);
        Assert.Equal(new[] { "Scene 1", "Scene 2" }, ViewNames());
    }

    [Fact]
    public void NamesOfAtMost30000CharactersAreValid()
    {
        var views = _harness.Cad.Views;

        // 30000 characters is the inclusive limit: one more is invalid, and the error message
        // names the limit.
        var longest = _harness.Call(() => views.ValidateViewNameAsync(new string('x', 30000)));
        var tooLong = _harness.Call(() => views.ValidateViewNameAsync(new string('x', 30001)));

        Assert.True(longest.IsNameValid);
        Assert.False(tooLong.IsNameValid);
        Assert.Contains("30000", tooLong.ErrorMessage);
    }
}
