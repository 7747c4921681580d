// Stand-in for the SketchUp host: the pages (scenes) of a model. Selecting a page applies its camera, shadow time and hidden layers and
// entities to the model and view, then sends the frame change callbacks: with transitions on (PageOptions.ShowTransition
// and TransitionTime > 0) frames at 0, 0.25, 0.5, 0.75 and 1.0, else one frame at 1.0.
using System.Collections;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostPages : IPages
{
    private readonly HostModel _model;
    private readonly List<HostPage> _pages = new();
    private readonly HostObservers<IPagesObserver> _observers = new();
    private HostPage? _selected;

    public HostPages(HostModel model) => _model = model;

    public IModel Parent => _model;

    /// <summary>Host side: the page with the name, or null.</summary>
    public HostPage? this[string name] => _pages.FirstOrDefault(p => p.Name == name);

    public IPage? SelectedPage
    {
        get => _selected;
        set => Select((HostPage)value!);
    }

    /// <summary>Adds a page that captures the view's camera, the shadow info and the hidden layers and entities, and selects it.</summary>
    public IPage Add(string name)
    {
        var page = new HostPage(_model, name, ((HostCamera)_model.ActiveView.Camera).Copy(), _model.HostShadowInfo.Copy());
        page.HiddenLayerList.AddRange(_model.HostLayers.Items.Where(l => !l.IsVisible));
        page.HiddenEntityList.AddRange(_model.HostEntities.Items.Where(e => e.Hidden));
        _model.Change(() => Attach(page), () => Detach(page));
        _selected = page;
        return page;
    }

    /// <summary>Host side (undoable): renames the page as the Scenes panel does; sends OnContentsModified.</summary>
    public void Rename(HostPage page, string name)
    {
        var old = page.Name;
        _model.Change(() => SetName(page, name), () => SetName(page, old));
    }

    /// <summary>Host side (undoable): deletes the page; sends OnElementRemoved (OnElementAdded on undo).</summary>
    public void Remove(HostPage page) => _model.Change(() => Detach(page), () => Attach(page));

    public void AddObserver(IPagesObserver observer) => _observers.Add(observer);

    internal void Load(HostPage page) => _pages.Add(page);

    internal void LoadSelected(HostPage? page) => _selected = page;

    /// <summary>Host side: selects the page as a click on its scene tab does.</summary>
    public void Select(HostPage page)
    {
        _selected = page;
        if (page.UseCamera)
            ((HostCamera)_model.ActiveView.Camera).Assign(page.Camera);

        if (page.UseShadowInfo)
            _model.HostShadowInfo.Time = page.ShadowInfo.Time;

        // Layer visibility and hidden flags change without layer or entity callbacks, as in SketchUp.
        if (page.UseHiddenLayers)
        {
            foreach (var layer in _model.HostLayers.Items)
                layer.Load(!page.HiddenLayerList.Contains(layer), null);
            foreach (var folder in _model.HostLayers.Folders)
                folder.IsVisible = !page.HiddenLayerFolderList.Contains(folder);
        }

        if (page.UseHiddenGeometry || page.UseHiddenObjects)
            foreach (var element in _model.HostEntities.Items)
                element.Load(page.HiddenEntityList.Contains(element), element.Material, null);

        Console.WriteLine($"[sketchup] scene \"{page.Name}\" selected");
        _observers.Notify(o => o.OnContentsModified(this));
        var animated = _model.HostOptions.PageOptions.ShowTransition && page.TransitionTime > 0;
        foreach (var percentDone in animated ? new[] { 0, 0.25, 0.5, 0.75, 1.0 } : [1.0])
            HostApplication.Running?.NotifyFrameChange(page, percentDone);
    }

    private void SetName(HostPage page, string name)
    {
        page.Name = name;
        _observers.Notify(o => o.OnContentsModified(this));
    }

    private void Attach(HostPage page)
    {
        _pages.Add(page);
        _observers.Notify(o => o.OnElementAdded(this, page));
    }

    private void Detach(HostPage page)
    {
        _pages.Remove(page);
        if (_selected == page)
            _selected = null;
        _observers.Notify(o => o.OnElementRemoved(this, page));
    }

    public IEnumerator<IPage> GetEnumerator() => _pages.Cast<IPage>().ToList().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
