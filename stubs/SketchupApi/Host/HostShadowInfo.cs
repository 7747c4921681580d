// Stand-in for the SketchUp host: the shadow settings of a model or page: shadow time and geo location.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostShadowInfo : IShadowInfo
{
    private readonly HostObservers<IShadowInfoObserver> _observers = new();
    private DateTime _time = new(2002, 11, 8, 13, 30, 0);

    /// <summary>Local time of the location. Setting it sends OnShadowInfoChanged (Time, or Date when the day changed).</summary>
    public DateTime Time
    {
        get => _time;
        set
        {
            var type = value.Date == _time.Date ? ShadowInfoChangeType.Time : ShadowInfoChangeType.Date;
            _time = value;
            _observers.Notify(o => o.OnShadowInfoChanged(this, type));
        }
    }

    public double Latitude { get; set; } = 40.018;

    public double Longitude { get; set; } = -105.2747;

    public double NorthAngle { get; set; }

    /// <summary>Whether a geo location was set (SketchUp's default location is Boulder, CO, not georeferenced).</summary>
    public bool IsGeoreferenced { get; set; }

    public void AddObserver(IShadowInfoObserver observer) => _observers.Add(observer);

    public void RemoveObserver(IShadowInfoObserver observer) => _observers.Remove(observer);

    /// <summary>Sets the time without callbacks (model file loading).</summary>
    internal void Load(DateTime time) => _time = time;

    /// <summary>A copy without observers, as a page keeps it.</summary>
    public HostShadowInfo Copy() => new()
    {
        _time = _time, Latitude = Latitude, Longitude = Longitude, NorthAngle = NorthAngle,
        IsGeoreferenced = IsGeoreferenced
    };
}
