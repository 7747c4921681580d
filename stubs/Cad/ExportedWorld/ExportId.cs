// Stand-in for the renderer's CAD interface library: the id of an exported object (the host's entity id).
namespace Eltador.Cad.ExportedWorld;

public readonly record struct ExportId(long Value)
{
    /// <summary>The id of the container that holds the scattered proxy instances.</summary>
    public static ExportId SpecialSkatterContainer { get; } = new(-1);

    public override string ToString() => Value.ToString();
}
