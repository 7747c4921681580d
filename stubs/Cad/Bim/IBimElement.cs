// Stand-in for the renderer's CAD interface library: a BIM element of the host model.
namespace Eltador.Cad.Bim;

public interface IBimElement;
