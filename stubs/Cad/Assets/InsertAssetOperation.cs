// Stand-in for the renderer's CAD interface library: the operation that inserts an asset (transformation in renderer meters, Y up).
using GlmSharp;

namespace Eltador.Cad.Assets;

public record InsertAssetOperation : ICadAssetOperation
{
    public PlaceableAsset Asset { get; init; }
    public dmat4 Transformation { get; init; }
    public string? ParametricOptions { get; init; }
}
