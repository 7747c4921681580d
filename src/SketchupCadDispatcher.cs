/*
 * Dispatches queued CAD work by registering the base Dispatch method on a Sketchup timer.
 */
using System;
using Eltador.Cad.Documents;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin;

public class SketchupCadDispatcher : CadDispatcher
{
    public SketchupCadDispatcher(ISketchup sketchup, IOperatingSystemDispatcher internalDispatcher, ILogger logger)
        : base(internalDispatcher, DispatchMode.Cad, new DispatchQueue(logger), logger)
    {
        // Dispatch is passed as the timer callback with a 50 millisecond interval.
        sketchup.RegisterTimer(Dispatch, TimeSpan.FromMilliseconds(50));
    }
}
