/*
 * Writes Cad material data back onto an existing SketchUp material.
 */
using Eltador.Cad.Materials;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export
{
	public interface ISketchupMaterialUpdater
	{
		void UpdateMaterial(IMaterial material, Material data);
	}
}
