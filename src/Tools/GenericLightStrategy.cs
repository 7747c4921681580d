/*
 * Base class for the light strategies. It holds the light record (Data) and a tool model created
 * with new TModel(), and exposes them through ICustomObjectStrategy as a plain CustomObject and
 * ToolBaseModel. Subclasses supply the definition name, local proxy geometry, edit tools, extents
 * and drawing. The protected helpers map the local proxy into world space through the model's
 * current transformation. CreateDefinitionAndInstance writes the data into a new definition and
 * places an instance of it at that transformation, inside one named model operation.
 */
using System.Collections.Generic;
using System.Linq;
using Eltador.Cad.CustomObjects;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Localization;
using GlmSharp;
using Light = Eltador.Cad.CustomObjects.Light;

namespace Eltador.Sketchup.Plugin.Tools
{
    public abstract class GenericLightStrategy<TData, TModel> : ICustomObjectStrategy where TData : Light where TModel : ToolBaseModel, new()
    {
        /// <summary>
        /// Possible because TModel is constrained to new().
        /// </summary>
        public TModel Model { get; set; } = new();

        protected GenericLightStrategy(CustomObjectSerializer customObjectSerializer)
        {
            CustomObjectSerializer = customObjectSerializer;
        }

        public CustomObjectSerializer CustomObjectSerializer { get; }

        /// <summary>
        /// Unset until assigned, and the geometry, extents and serialization methods all read it.
        /// </summary>
        public TData Data { get; set; }

        CustomObject ICustomObjectStrategy.Data => Data;

        ToolBaseModel ICustomObjectStrategy.Model => Model;

        protected abstract string NameForDefinition { get; }

        public virtual BoundingBox GetProxyExtents()
        {
            // The default builds the box from every proxy vertex; the subclasses shown override it
            // with boxes computed directly from their dimensions.
            return BoundingBox.Create(CreateProxyGeometry().Vertices);
        }

        public IComponentInstance CreateDefinitionAndInstance(IModel model)
        {
            // Everything runs inside a model operation named by a localized string, and the
            // lambda's instance is what gets returned.
            return model.RunOperation(SketchUp.Objects_Lights_PlaceUndoStep_Name, () =>
            {
                var definition = model.CreateDefinition(NameForDefinition);
                // The light data is written into the new definition before any instance of it
                // exists.
                CustomObjectSerializer.Write(definition, Data);

                var transformation = Model.GetCurrentTransformation();
                return model.CreateInstance(definition, transformation);
            });
        }

        public abstract IEnumerable<ToolAction> CreateAdditionalEditTools(ISketchup sketchup, ISketchupFactory sketchupFactory);

        public abstract CustomObjects.CombinedVertexIndexBuffer CreateProxyGeometry();

        public abstract BoundingBox GetToolExtents();

        public abstract void DrawTool(IView view);

        protected BoundingBox GetTransformedProxyExtents()
        {
            var proxyExtents = GetProxyExtents();
            var transformation = Model.GetCurrentTransformation();
            // Transforms the local box instead of recomputing it from transformed vertices.
            return BoundingBox.Transform(proxyExtents, transformation);
        }

        protected void DrawTransformedProxy(IView view)
        {
            // The vertex buffer is passed straight to DrawTriangles, so it is read as consecutive
            // triangles.
            var vertices = CreateProxyGeometry().ToVertexBuffer();
            var transformation = Model.GetCurrentTransformation();

            view.SetDrawingColor(ToolUtils.HighlightColor);
            // Each local vertex gets w = 1 so that the translation part of the transformation
            // applies.
            view.DrawTriangles(vertices.Select(x => (transformation * new dvec4(x, 1)).xyz).ToArray());
        }
    }
}
