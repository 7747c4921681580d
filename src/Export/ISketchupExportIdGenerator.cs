/*
 * Maps SketchUp entity ids, materials and textures to ExportId values; the entity overload takes a
 * nullable id.
 */
using Eltador.Cad.ExportedWorld;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export
{
	public interface ISketchupExportIdGenerator
	{
		ExportId Export(EntityId? id);
		ExportId Export(IMaterial material);
		ExportId Export(ITexture texture);
	}
}
