// Stand-in for the renderer's remote link: the renderer as the plugin sees it. It prints every request and event it
// gets from the host, and on a start request starts live sync with a printing live viewport.
using Eltador.Cad.RenderingSync;
using static Eltador.Cad.Remote.RendererConsole;

namespace Eltador.Cad.Remote;

public class RemoteCadConsumer : ICadConsumer
{
    private readonly object _lock = new();
    private readonly List<Task> _work = [];
    private TaskCompletionSource? _lifetime;
    private CancellationTokenSource? _liveSync;

    /// <summary>The consumer last started, for the host side.</summary>
    public static RemoteCadConsumer? Current { get; private set; }

    public ICad Cad { get; private set; }

    public ICadRenderingSession? Session { get; private set; }

    /// <summary>True while work the renderer started (live sync start) has not completed.</summary>
    public bool IsBusy
    {
        get
        {
            lock (_lock)
            {
                return _work.Any(t => !t.IsCompleted);
            }
        }
    }

    /// <summary>The lifetime task completes at <see cref="ShutdownAsync"/> and faults at <see cref="Crash"/>.</summary>
    public Task<Task> StartupAsync(ICad cad)
    {
        Cad = cad;
        Current = this;
        _lifetime = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        Subscribe(cad);
        Print($"started for {cad.Environment.HostBrandName} {cad.Environment.HostVersion}");
        return Task.FromResult(_lifetime.Task);
    }

    public Task ShutdownAsync()
    {
        StopLiveSync();
        _lifetime?.TrySetResult();
        Print("shut down");
        return Task.CompletedTask;
    }

    /// <summary>The renderer process dies: live sync ends and the lifetime task faults.</summary>
    public void Crash()
    {
        Print("crashed");
        StopLiveSync();
        _lifetime?.TrySetException(new InvalidOperationException("The renderer crashed."));
    }

    /// <summary>Cancels the token given to ExportAndStartLiveSyncAsync, which ends the session.</summary>
    public void StopLiveSync()
    {
        var liveSync = Interlocked.Exchange(ref _liveSync, null);
        Session = null;
        if (liveSync is not null)
        {
            Print("StopLiveSync");
            liveSync.Cancel();
        }
    }

    private void Run(Func<Task> work)
    {
        lock (_lock)
        {
            _work.RemoveAll(t => t.IsCompleted);
            _work.Add(Task.Run(work));
        }
    }

    private async Task StartLiveSyncAsync()
    {
        var liveSync = new CancellationTokenSource();
        if (Interlocked.CompareExchange(ref _liveSync, liveSync, null) is not null)
        {
            Print("live sync is running already");
            return;
        }

        var viewport = new PrintingLiveViewport();
        try
        {
            var session = await Cad.RenderingSync.ExportAndStartLiveSyncAsync(viewport, liveSync.Token);
            if (_liveSync == liveSync)
            {
                Session = session;
                Print("live sync started");
            }
        }
        catch (Exception ex)
        {
            Interlocked.CompareExchange(ref _liveSync, null, liveSync);
            Print($"live sync failed: {ex.GetType().Name}: {ex.Message}");
        }
    }

    private void Subscribe(ICad cad)
    {
        cad.License.OpenEltadorStoreRequested += (_, _) => Print("OpenEltadorStoreRequested");
        cad.License.OpenUserAreaRequested += (_, _) => Print("OpenUserAreaRequested");
        cad.Assets.AssetPlaced += (_, e) => Print($"AssetPlaced: '{e.Asset?.Name}'");
        cad.Assets.OpenAssetLibraryRequested += (_, _) => Print("OpenAssetLibraryRequested");
        cad.Assets.LinkAssetToFamilyRequested += (_, _) => Print("LinkAssetToFamilyRequested");
        cad.Sound.SoundSourcePlacementRequested += (_, _) => Print("SoundSourcePlacementRequested");
        cad.UploadManagement.OpenUploadManagementDialogRequested += (_, _) => Print("OpenUploadManagementDialogRequested");
        cad.Settings.OpenGeneralSettingsDialogRequested += (_, _) => Print("OpenGeneralSettingsDialogRequested");
        cad.FeedbackDialog.OpenFeedbackDialogRequested += (_, _) => Print("OpenFeedbackDialogRequested");
        cad.AboutDialog.OpenAboutDialogRequested += (_, _) => Print("OpenAboutDialogRequested");
        cad.StoredRenderings.TakeScreenshotRequested += (_, _) => Print("TakeScreenshotRequested");

        cad.RenderingSync.StartRendererRequested += (_, _) =>
        {
            Print("StartRendererRequested");
            Run(StartLiveSyncAsync);
        };
        cad.RenderingSync.OpenDocumentPanelRequested += (_, _) => Print("OpenDocumentPanelRequested");

        cad.Documents.ActiveDocumentChanged += (_, e) => Print($"ActiveDocumentChanged: '{e.ActiveDocument?.Name}'");
        cad.Documents.DocumentOpened += (_, e) => Print($"DocumentOpened: '{e.Document.Name}' ({e.Document.Filepath})");
        cad.Documents.DocumentClosed += (_, e) => Print($"DocumentClosed: '{e.Document.Name}'");
        cad.Documents.DocumentRenamed += (_, e) => Print($"DocumentRenamed: '{e.Document?.Name}'");
        cad.Documents.DocumentAccessChanged += (_, _) => Print("DocumentAccessChanged");

        var embeddedData = new (string Name, EmbeddedData.ICadEmbeddedDataObjects Objects)[]
        {
            (nameof(cad.EmbeddedData.EltadorViews), cad.EmbeddedData.EltadorViews),
            (nameof(cad.EmbeddedData.VisualSettingPresets), cad.EmbeddedData.VisualSettingPresets),
            (nameof(cad.EmbeddedData.CollaborationIssues), cad.EmbeddedData.CollaborationIssues),
            (nameof(cad.EmbeddedData.SiteContextConfiguration), cad.EmbeddedData.SiteContextConfiguration),
            (nameof(cad.EmbeddedData.SiteContextData), cad.EmbeddedData.SiteContextData)
        };
        foreach (var (name, objects) in embeddedData)
        {
            objects.DataObjectsModified += (_, e) => Print(
                $"DataObjectsModified {name}: '{e.Document.Name}' added {e.Added.Length}, modified {e.Modified.Length}, removed {e.Removed.Length}");
        }

        cad.Views.ViewAdded += (_, e) => Print($"ViewAdded: '{e.View.Name}'");
        cad.Views.ViewRemoved += (_, e) => Print($"ViewRemoved: '{e.View.Name}'");
        cad.Views.ViewChanged += (_, e) => Print($"ViewChanged: '{e.OldName}' -> '{e.View.Name}'");
        cad.Views.OpenViewPanelRequested += (_, _) => Print("OpenViewPanelRequested");

        cad.Materials.MaterialAdded += (_, e) => Print($"MaterialAdded: '{e.Material.Name}'");
        cad.Materials.MaterialRemoved += (_, e) => Print($"MaterialRemoved: '{e.Material.Name}'");
        cad.Materials.MaterialChanged += (_, e) => Print($"MaterialChanged: '{e.Material.Name}'");
        cad.Materials.SelectedMaterialChanged += (_, e) => Print($"SelectedMaterialChanged: '{e.SelectedMaterial?.Name}'");
        cad.Materials.OpenMaterialEditorRequested += (_, e) => Print($"OpenMaterialEditorRequested: '{e.SelectedMaterial?.Name}'");
        cad.Materials.OpenMaterialLibraryRequested += (_, _) => Print("OpenMaterialLibraryRequested");

        cad.CustomObjects.OpenCustomObjectsDialogRequested += (_, _) => Print("OpenCustomObjectsDialogRequested");
        cad.CustomObjects.SelectedObjectChanged += (_, e) =>
            Print($"SelectedObjectChanged: {e.CustomObjectData?.ToString() ?? "nothing"}, can activate edit tool {e.CanActivateEditTool}");
        cad.CustomObjects.SaveNativeObjectAsExternalDocumentRequested += (_, e) =>
            Print($"SaveNativeObjectAsExternalDocumentRequested: '{e.Document?.Name}' object {e.NativeObjectId} '{e.NameHint}'");
    }
}
