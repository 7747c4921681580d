/*
 * Handles an IES light drawn as a cone. The cone's length comes from luminous intensity, and its
 * radius from that length and a fixed 60-degree beam angle. The targeted model's center-to-target
 * rotation is offered as an extra edit tool. Tool extents are the transformed cone box, widened by
 * the target point when one exists. Drawing adds a dashed center-to-target line before the cone.
 */
using System.Collections.Generic;
using Eltador.Cad.CustomObjects;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.UnitConversion;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools
{
    public class IesLightStrategy : GenericLightStrategy<IesLight, TargetedToolModel>
    {
        public IesLightStrategy(CustomObjectSerializer customObjectSerializer) : base(customObjectSerializer)
        {
        }

        protected override string NameForDefinition => "Eltador.SpotLight";

        public override IEnumerable<ToolAction> CreateAdditionalEditTools(ISketchup sketchup, ISketchupFactory sketchupFactory)
        {
            // The rotation handle sits 15 units along local X and reads and writes the model's
            // CenterTargetRotationAngle directly.
            yield return new RotationAction(() => Model.GetCurrentTransformation(), () => dvec3.UnitX * 15, () => Model.CenterTargetRotationAngle, angle => Model.CenterTargetRotationAngle = angle);
        }

        public override CustomObjects.CombinedVertexIndexBuffer CreateProxyGeometry()
        {
            // The length is derived from intensity, and the radius from the length and beam angle;
            // the cone uses 8 segments.
            var length = CustomObjects.LightProxyGenerator.CalculateLengthFromIntensity(Data.LuminousIntensity);
            var radius = CustomObjects.LightProxyGenerator.CalculateConeRadius(length, IesBeamAngle);
            return CustomObjects.LightProxyGenerator.CreateConeSegments(length, radius, 8);
        }

        public override BoundingBox GetProxyExtents()
        {
            // Repeats the calculation from CreateProxyGeometry, so both must change together. The
            // box spans ±radius in X and Y and runs from 0 to length along Z.
            var length = CustomObjects.LightProxyGenerator.CalculateLengthFromIntensity(Data.LuminousIntensity);
            var radius = CustomObjects.LightProxyGenerator.CalculateConeRadius(length, IesBeamAngle);
            return new BoundingBox
            {
                Minimum = new dvec3(-radius, -radius, 0),
                Maximum = new dvec3(radius, radius, length)
            };
        }

        public override BoundingBox GetToolExtents()
        {
            var proxyExtents = GetTransformedProxyExtents();
            // The target point is added to the transformed box, so the target line stays inside
            // the tool extents.
            if (Model.Target.HasValue)
                proxyExtents += Model.Target.Value;

            return proxyExtents;
        }

        public override void DrawTool(IView view)
        {
            if (Model.Target.HasValue)
            {
                // Center is read with .Value, so it must be set whenever Target is.
                var pivot = Model.Center.Value;
                var target = Model.Target.Value;

                view.SetColorFromLine(pivot, target);
                view.SetLineStipple(LineStipplePattern.Dashed);
                view.SetLineWidth(1);
                view.DrawLine(pivot, target);
            }
            
            // Unlike the disk light, the proxy is drawn whether or not a target exists.
            DrawTransformedProxy(view);
        }

        /// <summary>
        /// Converted to radians once, when the type is initialized.
        /// </summary>
        private static readonly double IesBeamAngle = Calculator.DegreeToRadian(60);
    }
}
