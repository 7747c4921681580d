/*
 * Converts SketchUp materials to exported materials. ParseAllMaterialsAndTextures reads a whole
 * model into a map keyed by ExportId, reports progress as int pairs and can be cancelled.
 * ParseAllMaterialsFromExternalDocument does the same for an external document through a supplied
 * id generator. ParseMaterial converts one material, extracting its texture only when asked.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Eltador.Cad.ExportedWorld;
using Eltador.Cad.Materials;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export
{
	public interface ISketchupMaterialParser
	{
		Dictionary<ExportId, WorldGraphMaterial> ParseAllMaterialsAndTextures(IModel model, Action<Tuple<int, int>> progress, CancellationToken cancellationToken);
		Dictionary<ExportId, WorldGraphMaterial> ParseAllMaterialsFromExternalDocument(IReadOnlyDictionary<ExportId, IMaterial> materials, ISketchupExportIdGenerator idGenerator, CancellationToken cancellationToken);
		Material ParseMaterial(IMaterial material, bool shouldExtractTexture);
	}
}
