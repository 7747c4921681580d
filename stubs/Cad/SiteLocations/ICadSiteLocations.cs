// Stand-in for the renderer's CAD interface library: the geographic site of host documents.
using Eltador.Cad.Documents;

namespace Eltador.Cad.SiteLocations;

public interface ICadSiteLocations
{
    Task<SiteLocation> GetSiteLocationAsync(ICadDocument document);
}
