namespace Eltador.Sketchup.Plugin;

/// <summary>
/// Immutable snapshot, so a change means building a new state with a with expression. As a record
/// it compares by value, so an unchanged copy equals the old state.
/// </summary>
public sealed record RenderingState
{
    public bool IsRunning { get; init; }

    public bool IsCapturing { get; init; }

    public bool IsCameraSyncEnabled { get; init; }

    /// <summary>
    ///     Determines if live updates are requested.
    /// </summary>
    /// <remarks>
    ///     By default, this is true. If requested, live updates will be applied when the preconditions are met.
    /// </remarks>
    public bool AreLiveUpdatesRequested { get; init; } = true;

    /// <summary>
    ///     Determines if live updates are possible.
    /// </summary>
    public bool AreLiveUpdatesPossible { get; init; }

    /// <summary>
    ///     Determines if live updates are enforced by some external agent.
    /// </summary>
    public bool AreLiveUpdatesEnforced { get; init; }

    /// <summary>
    ///     Determines if live updates are enabled and being applied.
    /// </summary>
    /// <remarks>
    ///     Live updates are enabled if they are enforced by an external agent or if they are possible and requested.
    /// </remarks>
    public bool AreLiveUpdatesEnabled => AreLiveUpdatesEnforced || AreLiveUpdatesPossible && AreLiveUpdatesRequested;

    public Eltador.Cad.Documents.ICadDocument? RenderedDocument { get; init; }

    public Eltador.Cad.RenderingSync.ILiveViewport? LiveViewport { get; init; }

    public SketchupRenderingSession? Session { get; init; }
}
