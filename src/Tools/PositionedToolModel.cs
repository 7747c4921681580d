/*
 * Tool model for objects placed by a single point. Its one move-point action sets Center, which
 * becomes a pure translation, and reading an instance's transformation recovers only its
 * translation column.
 */
using System.Collections.Generic;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools
{
    public class PositionedToolModel : ToolBaseModel
    {
        public dvec3? Center { get; set; }

        public override bool IsValid => Center.HasValue;

        public override dmat4 GetCurrentTransformation()
        {
            // Before Center is set this is the identity translation.
            return dmat4.Translate(Center ?? dvec3.Zero);
        }

        public override void InitializeFromTransformation(IModel model, dmat4 transformation)
        {
            // Only the translation column is kept; any rotation or scale in the instance
            // transformation is dropped.
            Center = transformation.Column3.xyz;
        }

        public override IEnumerable<ToolAction> GetActions(ISketchup sketchup, ISketchupFactory sketchupFactory)
        {
            yield return new MovePointAction(sketchup, sketchupFactory, () => Center, x => Center = x);
        }
    }
}
