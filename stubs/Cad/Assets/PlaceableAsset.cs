// Stand-in for the renderer's CAD interface library: an asset of the renderer's library that the host can place (proxy mesh in renderer meters).
using GlmSharp;

namespace Eltador.Cad.Assets;

public class PlaceableAsset
{
    public string Name { get; init; }
    public Guid Id { get; init; }
    public AssetSourceType AssetSource { get; init; }
    public vec3[] Points { get; init; } = [];
    public int[] TriangleIndices { get; init; } = [];
}
