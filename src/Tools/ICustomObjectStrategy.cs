/*
 * A per-kind strategy for one custom object. It exposes the object's data and tool model and adds
 * extra edit tool actions. It also builds proxy geometry, reports proxy and tool bounding boxes,
 * draws the tool in a view, and creates a component definition with an instance in a model.
 */
using System.Collections.Generic;
using Eltador.Cad.CustomObjects;
using Eltador.Sketchup.Plugin.CustomObjects;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Tools
{
	public interface ICustomObjectStrategy
	{
		CustomObject Data { get; }
		ToolBaseModel Model { get; }

		IEnumerable<ToolAction> CreateAdditionalEditTools(ISketchup sketchup, ISketchupFactory sketchupFactory);
		CombinedVertexIndexBuffer CreateProxyGeometry();
		BoundingBox GetProxyExtents();
		BoundingBox GetToolExtents();
		void DrawTool(IView view);

		IComponentInstance CreateDefinitionAndInstance(IModel model);
	}
}
