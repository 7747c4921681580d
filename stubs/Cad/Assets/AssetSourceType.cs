// Stand-in for the renderer's CAD interface library: where an asset comes from.
namespace Eltador.Cad.Assets;

public enum AssetSourceType
{
    Remote,
    Local
}
