/*
 * Tests the embedded data stores, which keep data objects inside the model as attribute
 * dictionaries. An object is identified by document, Guid and scope. The scope is appended to the
 * store's dictionary name after '*', and an empty scope uses the bare name. The tests cover
 * reading objects already in a file, saving and reopening, undo, refused deletes, and the site
 * location taken from the model's geolocation and geometry.
 */
using Eltador.Cad.EmbeddedData;

namespace Eltador.Sketchup.Plugin.Tests;

public class EmbeddedDataTests
{
    private static readonly Guid Stored = Guid.Parse("aaaaaaaa-0000-0000-0000-000000000001");

    // One object already in the file, in the views' "site" scope.
    private static readonly string WithData = $$"""
        { "entities": [], "attributes": { "Eltador.EmbeddedEltadorViews*site": { "{{Stored}}": "old" } } }
        """;

    [Fact]
    public void StoredObjectIsReadBackWithTheFileDataAndReported()
    {
        var harness = new PluginHarness();
        var views = harness.Cad.EmbeddedData.EltadorViews;
        var events = new List<DataObjectsModifiedEventArgs>();
        // The handler is subscribed before Open, yet only the store below is reported, so loading
        // the file's object raises no event.
        views.DataObjectsModified += (s, e) => events.Add(e);
        var model = harness.Open(WithData);
        var document = harness.Cad.Documents.ActiveDocument;
        var id = new DataObjectIdentifier(document, Guid.NewGuid(), "");

        harness.Call(() => views.StoreDataAsync(new DataObject(id, "new")));

        // Descending string order puts 'site' before '', because 's' sorts after the quote.
        Assert.Equal(new[] { "'site' old", "'' new" },
            views.GetAllStoredData(document).Select(o => $"'{o.Id.Scope}' {o.Data}").OrderByDescending(s => s));
        Assert.Equal("new", views.GetStoredData(id)?.Data);
        // With an empty scope the value goes into the dictionary without the '*' suffix, keyed by
        // the Guid.
        Assert.Equal("new", model.AttributeDictionary("Eltador.EmbeddedEltadorViews", false)?[id.Id.ToString()]);
        var e = Assert.Single(events);
        Assert.Equal(id, Assert.Single(e.Added).Id);
        Assert.Empty(e.Modified);
        Assert.Empty(e.Removed);
    }

    [Fact]
    public void StoredDataOfEveryStoreLivesInTheSavedFile()
    {
        var harness = new PluginHarness();
        var data = harness.Cad.EmbeddedData;
        var stores = new[] { data.EltadorViews, data.VisualSettingPresets, data.CollaborationIssues, data.SiteContextConfiguration, data.SiteContextData };
        var model = harness.Open("""{ "entities": [] }""");
        foreach (var store in stores)
            harness.Call(() => store.StoreDataAsync(new DataObject(new(harness.Cad.Documents.ActiveDocument, Stored, "scope"), "kept")));
        string path = Path.Combine(Path.GetDirectoryName(model.Path)!, "saved.json");
        // The file is reopened after a new model is started, so the stores must read back what was
        // saved.
        model.SaveAs(path);

        harness.Host.NewModel();
        harness.Host.OpenFile(path);
        harness.Settle();

        Assert.All(stores.Select(store => Assert.Single(store.GetAllStoredData(harness.Cad.Documents.ActiveDocument))),
            stored => Assert.Equal("'scope' kept", $"'{stored.Id.Scope}' {stored.Data}"));
    }

    [Fact]
    public void UndoOfAStoreReportsTheRemoval()
    {
        var harness = new PluginHarness();
        var settings = harness.Cad.EmbeddedData.VisualSettingPresets;
        var model = harness.Open(WithData);
        var id = new DataObjectIdentifier(harness.Cad.Documents.ActiveDocument, Guid.NewGuid(), "preset");
        harness.Call(() => settings.StoreDataAsync(new DataObject(id, "x")));
        var events = new List<DataObjectsModifiedEventArgs>();
        // Subscribed after the store, so only the undo's event is recorded.
        settings.DataObjectsModified += (s, e) => events.Add(e);

        model.Undo();
        harness.Settle();

        Assert.Equal(id, Assert.Single(Assert.Single(events).Removed));
        Assert.Null(settings.GetStoredData(id));
        // Visual setting presets use the dictionary Eltador.EmbeddedSettings, and once the object
        // is gone the whole scoped dictionary is gone too.
        Assert.Null(model.AttributeDictionary("Eltador.EmbeddedSettings*preset", false));
    }

    [Fact]
    public void DeletingAMissingObjectIsRefused()
    {
        var harness = new PluginHarness();
        harness.Open(WithData);
        var views = harness.Cad.EmbeddedData.EltadorViews;
        var document = harness.Cad.Documents.ActiveDocument;

        Assert.Throws<ArgumentException>(() => harness.Call(() => views.DeleteDataAsync(new(document, Guid.NewGuid(), "site"))));
        // The right Guid under another scope is still refused, because the scope is part of the
        // identity.
        Assert.Throws<ArgumentException>(() => harness.Call(() => views.DeleteDataAsync(new(document, Stored, "other"))));
        Assert.Single(views.GetAllStoredData(document));
    }

    [Fact]
    public void GeoreferencedSiteLiesAtTheBaseOfTheBuildingAboveTheTerrain()
    {
        var harness = new PluginHarness();
        harness.Open("""
            { "layers": [{ "name": "Location Terrain" }],
              "entities": [
                { "type": "face", "layer": "Location Terrain", "points": [[-500,-500,-100],[500,-500,-100],[500,500,-100]] },
                { "type": "face", "hidden": true, "points": [[0,0,-80],[1,0,-80],[1,1,-80]] },
                { "type": "face", "points": [[0,0,40],[10,0,40],[10,10,100]] } ],
              "shadowInfo": { "latitude": 47.37, "longitude": 8.54, "georeferenced": true } }
            """);

        var site = harness.Call(() => harness.Cad.SiteLocations.GetSiteLocationAsync(harness.Cad.Documents.ActiveDocument));

        Assert.Equal(new Eltador.Cad.GeoLocation { Latitude = 47.37, Longitude = 8.54 }, site.GeoLocation);
        // The lowest visible non-terrain point is z = 40 in, and 40 × 0.0254 = 1.016 m; the
        // terrain face at -100 and the hidden face at -80 are not used.
        Assert.Equal(1.016, site.Elevation, 9);
    }

    [Fact]
    public void SiteWithoutGeoreferenceIsEmpty()
    {
        var harness = new PluginHarness();
        harness.Open("""
            { "entities": [{ "type": "face", "points": [[0,0,5],[10,0,5],[10,10,5]] }],
              "shadowInfo": { "latitude": 47.37, "longitude": 8.54 } }
            """);

        var site = harness.Call(() => harness.Cad.SiteLocations.GetSiteLocationAsync(harness.Cad.Documents.ActiveDocument));

        // Latitude and longitude are set but georeferenced is not, so the result has no location
        // and elevation 0.
        Assert.Null(site.GeoLocation);
        Assert.Equal(0, site.Elevation);
    }
}
