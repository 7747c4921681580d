/*
 * Carries the rendering state before and after a change; both are set in the constructor and never
 * reassigned.
 */
using System;

namespace Eltador.Sketchup.Plugin;

public class RenderingStateChangedEventArgs : EventArgs
{
    public RenderingState OldState { get; }

    public RenderingState NewState { get; }

    public RenderingStateChangedEventArgs(RenderingState oldState, RenderingState newState)
    {
        OldState = oldState;
        NewState = newState;
    }
}
