// Stand-in for the renderer's CAD interface library: a running live sync session; cancelling its start token ends it.
using Eltador.Cad.Assets;
using Eltador.Cad.Bim;
using Eltador.Cad.Documents;
using Eltador.Cad.Materials;
using Eltador.Cad.Views;

namespace Eltador.Cad.RenderingSync;

public interface ICadRenderingSession
{
    void Close();
    Task ExportViewportAsync();
    Task ExportDocumentAsync(ICadDocument document);
    Task ExportViewAsync(ICadView view);
    Task SetReportedViewAsync(ICadView view);
    Task SetCaptureStateAsync(bool isCapturing);
    Task SetLiveUpdatesRestrictionAsync(LiveUpdatesRestriction liveUpdatesRestriction);
    Task OverwriteMaterialAsync(ICadMaterial material, Material data);
    Task<AssetOperationResult[]> ExecuteAssetOperationsAsync(IProgress<int> progress, params ICadAssetOperation[] operations);
    Task<IBimElement[]> GetAllBimElementsAsync();
}
