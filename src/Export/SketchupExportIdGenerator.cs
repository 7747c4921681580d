using Eltador.Cad.ExportedWorld;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Export ids are the host's entity ids, which are unique within a model and stay the same across
/// exports; the model itself (no entity id) is 0.
/// </summary>
public class SketchupExportIdGenerator : ISketchupExportIdGenerator
{
    public ExportId Export(EntityId? id) => id is { } entityId ? new ExportId(entityId) : new ExportId(0);

    public ExportId Export(IMaterial material) => new ExportId(material.Id);

    public ExportId Export(ITexture texture) => new ExportId(texture.Id);
}
