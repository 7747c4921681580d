// Stand-in for the renderer's CAD interface library: a light custom object.
namespace Eltador.Cad.CustomObjects;

public abstract record Light : CustomObject;
