using Eltador.Cad.ExportedWorld;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Export ids of a linked file: the file's own entity ids under the id of the proxy definition that
/// shows it, so they meet neither the open model's ids nor those of another proxy.
/// </summary>
public class ExternalDocumentExportIdGenerator(EntityId proxyDefinitionId) : ISketchupExportIdGenerator
{
    public ExportId Export(EntityId? id) => new(((long)proxyDefinitionId.Value << 32) | (uint)(id?.Value ?? 0));

    public ExportId Export(IMaterial material) => Export(material.Id);

    public ExportId Export(ITexture texture) => Export(texture.Id);
}
