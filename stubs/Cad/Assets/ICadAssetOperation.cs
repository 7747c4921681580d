// Stand-in for the renderer's CAD interface library: an operation on placed assets.
namespace Eltador.Cad.Assets;

public interface ICadAssetOperation;
