// Stand-in for the renderer's CAD interface library: the views (scenes) of the host documents.
using Eltador.Cad.Documents;

namespace Eltador.Cad.Views;

public interface ICadViews
{
    bool SupportsApiViewEditing { get; }
    event EventHandler<ViewAddedEventArgs>? ViewAdded;
    event EventHandler<ViewRemovedEventArgs>? ViewRemoved;
    event EventHandler<ViewChangedEventArgs>? ViewChanged;
    event EventHandler<OpenViewPanelRequestedEventArgs>? OpenViewPanelRequested;
    Task<ICadView[]> GetAllViewsAsync(ICadDocument document);
    Task<bool> CanCreateViewAsync(ICadDocument document, ProjectionState projectionState);
    Task CreateViewAsync(ViewportSnapshot viewportSnapshot, string viewName);
    Task<ViewNameValidationResult> ValidateViewNameAsync(string name);
}
