/*
 * Connects the custom object tools to SketchUp. It sets preview data or saves data with a
 * transformation, updates state after an EditCustomObjectTool is deactivated, restores the
 * selected instance and enters the tool for a component instance.
 */
using Eltador.Cad.CustomObjects;
using Eltador.Cad.Models;
using Eltador.Sketchup.Plugin.Tools;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin
{
	public interface ISketchupCustomObjectToolConnector
	{
		void SetPreviewData(CustomObject data, GlmSharp.dmat4 transformation);
		void SaveData(CustomObject data, GlmSharp.dmat4 transformation);
		void UpdateAfterToolDeactivation(EditCustomObjectTool tool);
		void RestoreSelectedInstance();
		void EnterTool(IComponentInstance instance);
	}
}
