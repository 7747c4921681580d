// Stand-in for the renderer's CAD interface library: the renderer-side content (light, sound) of an exported definition.
namespace Eltador.Cad.CustomObjects;

public abstract record ExportedModelContent;
