// Stand-in for the renderer's CAD interface library: the request to link an asset to a host family.
namespace Eltador.Cad.Assets;

public class LinkAssetToFamilyEventArgs : EventArgs;
