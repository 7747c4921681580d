// Stand-in for the renderer's CAD interface library: a view (scene) of a host document.
using Eltador.Cad.Documents;

namespace Eltador.Cad.Views;

public interface ICadView
{
    ICadDocument Document { get; }
    string Name { get; }
}
