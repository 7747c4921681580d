// Stand-in for the renderer's CAD interface library: placeholder so that namespace Eltador.Cad.Models exists (files import it).
namespace Eltador.Cad.Models;

internal static class ModelsNamespace;
