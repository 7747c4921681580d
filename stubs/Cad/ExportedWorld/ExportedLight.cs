// Stand-in for the renderer's CAD interface library: the exported form of a light.
using Eltador.Cad.CustomObjects;

namespace Eltador.Cad.ExportedWorld;

public abstract record ExportedLight : ExportedModelContent
{
    public double Intensity { get; init; }
}
