// Stand-in for the renderer's CAD interface library: a camera in renderer meters, Y up (field of view vertical, degrees; aspect ratio width / height).
using GlmSharp;

namespace Eltador.Cad.Views;

public record Camera
{
    public dvec3 Position { get; init; }
    public dvec3 Target { get; init; }
    public dvec3 Up { get; init; }
    public bool IsPerspective { get; init; }
    public double FieldOfView { get; init; }
    public double OrthographicHeight { get; init; }
    public double AspectRatio { get; init; }
}
