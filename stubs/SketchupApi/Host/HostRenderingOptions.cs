// Stand-in for the SketchUp host: the rendering options of a model.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

/// <summary>
/// Holds only DisplaySectionCuts, out of SketchUp's many rendering options.
/// </summary>
public class HostRenderingOptions : IRenderingOptions
{
    private readonly HostObservers<IRenderingOptionsObserver> _observers = new();
    private bool _displaySectionCuts = true;

    /// <summary>Setting it sends OnRenderingOptionsChanged.</summary>
    public bool DisplaySectionCuts
    {
        get => _displaySectionCuts;
        set
        {
            _displaySectionCuts = value;
            _observers.Notify(o => o.OnRenderingOptionsChanged(this));
        }
    }

    public void AddObserver(IRenderingOptionsObserver observer) => _observers.Add(observer);

    public void RemoveObserver(IRenderingOptionsObserver observer) => _observers.Remove(observer);

    internal void Load(bool displaySectionCuts) => _displaySectionCuts = displaySectionCuts;
}
