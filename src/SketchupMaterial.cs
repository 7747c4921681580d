/*
 * Wraps a material of an open SketchUp document. It caches a display name and preview, recomputed
 * by Update. It parses the full material on the dispatcher for reads and applies edits as one
 * named undoable model operation for writes. Both paths first check that the document is
 * accessible and the material has not been deleted.
 */
#nullable enable

using Eltador.Async;
using Eltador.Cad;
using Eltador.Cad.Documents;
using Eltador.Cad.Materials;
using Eltador.Materials;
using Eltador.Localization;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin;

public class SketchupMaterial : ICadMaterial
{
    private readonly SketchupDocument _document;
    private readonly ICadDispatcher _dispatcher;
    private readonly ISketchupMaterialParser _materialParser;
    private readonly ISketchupMaterialUpdater _materialUpdater;
    private readonly ISynchronizedEventQueue _eventQueue;

    public IMaterial Material { get; }

    public ICadDocument Document => _document;
    public string Name { get; private set; }
    public MaterialPreview Preview { get; private set; }

    public SketchupMaterial(
        SketchupDocument document,
        IMaterial material,
        ICadDispatcher dispatcher,
        ISketchupMaterialParser materialParser,
        ISketchupMaterialUpdater materialUpdater,
        ISynchronizedEventQueue eventQueue)
    {
        _document = document;
        _dispatcher = dispatcher;
        _materialParser = materialParser;
        _materialUpdater = materialUpdater;
        _eventQueue = eventQueue;

        Material = material;

        // Name and Preview are filled immediately, so they are set from construction onward.
        Update();
    }

    /// <summary>
    /// Passes true to ParseMaterial for reads, whereas the preview path in Update passes false.
    /// </summary>
    public async Task<Material> ReadAsync()
    {
        return await _dispatcher.InvokeAsync(() =>
        {
            VerifyAccess();
            return _materialParser.ParseMaterial(Material, true);
        }, DispatchSource.Remote);
    }

    /// <summary>
    /// The update runs inside RunOperation, so the whole edit is one undo step titled from the
    /// localized resource.
    /// </summary>
    public async Task WriteAsync(Material data)
    {
        await _dispatcher.InvokeAndFlushAsync(_eventQueue, () =>
        {
            VerifyAccess();
            _document.Model.RunOperation(SketchUp.MaterialEdit_Title, () =>
            {
                _materialUpdater.UpdateMaterial(Material, data);
            });
        }, DispatchSource.Remote);
    }

    public void Update()
    {
        Name = Material.GetProperDisplayName();
        var material = _materialParser.ParseMaterial(Material, false);
        Preview = material.CreatePreview();
    }

    /// <summary>
    /// Throws ObjectInvalidException once the underlying material has been deleted, even if the
    /// document is still accessible.
    /// </summary>
    public void VerifyAccess()
    {
        _document.VerifyAccess();
        if (Material.IsDeleted) throw new ObjectInvalidException(this);
    }
}
