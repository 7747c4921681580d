// Stand-in for the SketchUp host: a camera of the view or of a page: eye, target, up (inches, Z up), projection. Every change raises
// Changed once (the view turns it into OnViewChanged).
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostCamera : ICamera
{
    private dvec3 _eye, _target, _up;
    private bool _perspective;
    private double _fieldOfView, _height;

    public HostCamera(dvec3 eye, dvec3 target, dvec3 up, bool perspective = true, double fieldOfView = 35, double height = 100)
    {
        (_eye, _target, _up) = (eye, target, up);
        (_perspective, _fieldOfView, _height) = (perspective, fieldOfView, height);
    }

    /// <summary>Host side: raised after any change.</summary>
    public event Action? Changed;

    public dvec3 Eye { get => _eye; }

    public dvec3 Target { get => _target; }

    public dvec3 Up { get => _up; }

    public dvec3 Direction => (Target - Eye) / (Target - Eye).Length;

    public bool Perspective { get => _perspective; set => Update(() => _perspective = value); }

    public double FieldOfView { get => _fieldOfView; set => Update(() => _fieldOfView = value); }

    public double Height { get => _height; set => Update(() => _height = value); }

    public void Set(dvec3 eye, dvec3 target, dvec3 up) => Update(() => (_eye, _target, _up) = (eye, target, up));

    /// <summary>Takes all values of the other camera as one change.</summary>
    public void Assign(HostCamera other) =>
        Update(() => (_eye, _target, _up, _perspective, _fieldOfView, _height) = (other.Eye, other.Target, other.Up, other.Perspective, other.FieldOfView, other.Height));

    public HostCamera Copy() => new(Eye, Target, Up, Perspective, FieldOfView, Height);

    private void Update(Action set)
    {
        set();
        Changed?.Invoke();
    }
}
