// Stand-in for the renderer's CAD interface library: one material of a host document (or library).
using Eltador.Cad.Documents;

namespace Eltador.Cad.Materials;

public interface ICadMaterial
{
    ICadDocument Document { get; }
    string Name { get; }
    MaterialPreview Preview { get; }
    Task<Material> ReadAsync();
    Task WriteAsync(Material data);
}
