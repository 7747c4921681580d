// Stand-in for the renderer's CAD interface library: which asset transformations a host supports.
namespace Eltador.Cad;

public class TransformationCapabilities
{
    public bool ArbitraryMatrix { get; init; }
    public bool NonUniformScaling { get; init; }
    public bool Mirroring { get; init; }
}
