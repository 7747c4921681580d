// Stand-in for the renderer's CAD interface library: the kinds of renderer data stored in host documents.
namespace Eltador.Cad.EmbeddedData;

public interface ICadEmbeddedData
{
    ICadEmbeddedDataObjects EltadorViews { get; }
    ICadEmbeddedDataObjects VisualSettingPresets { get; }
    ICadEmbeddedDataObjects CollaborationIssues { get; }
    ICadEmbeddedDataObjects SiteContextConfiguration { get; }
    ICadEmbeddedDataObjects SiteContextData { get; }
}
