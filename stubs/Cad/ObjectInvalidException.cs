// Stand-in for the renderer's CAD interface library: the error for a host object that is no longer valid.
namespace Eltador.Cad;

public class ObjectInvalidException(object invalidObject) : Exception($"The object {invalidObject} is no longer valid.");
