namespace Eltador.Sketchup.Plugin;

/// <summary>
/// Holds the one rendering state of the plugin. Setting a state that differs from the current one
/// raises CurrentStateChanged with both. It starts as the stopped state that a session's Close leaves.
/// </summary>
public class CurrentRenderingStateProvider
{
    private RenderingState _currentState = new() { AreLiveUpdatesPossible = true };

    public event EventHandler<RenderingStateChangedEventArgs>? CurrentStateChanged;

    public RenderingState CurrentState
    {
        get => _currentState;
        set
        {
            var oldState = _currentState;
            if (oldState == value)
            {
                return;
            }

            _currentState = value;
            CurrentStateChanged?.Invoke(this, new RenderingStateChangedEventArgs(oldState, value));
        }
    }
}
