// Stand-in for the renderer's CAD interface library: the data of a custom object.
namespace Eltador.Cad.CustomObjects;

public abstract record CustomObject;
