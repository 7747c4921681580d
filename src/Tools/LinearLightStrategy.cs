/*
 * Handles a linear light shown as a cylinder with a fixed radius, lying along local Y, whose
 * length comes from the data. The edit tools are a length resize along Y plus two rotation handles
 * that write the rotated model's roll and yaw angles. Extents and drawing use only the transformed
 * proxy.
 */
using System.Collections.Generic;
using Eltador.Cad.CustomObjects;
using Eltador.Sketchup.Plugin.CustomObjects;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.UnitConversion;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools
{
    public class LinearLightStrategy : GenericLightStrategy<LinearLight, RotatedToolModel>
    {
        public LinearLightStrategy(CustomObjectSerializer customObjectSerializer) : base(customObjectSerializer)
        {
        }

        protected override string NameForDefinition => "Eltador.LinearLight";

        public override IEnumerable<ToolAction> CreateAdditionalEditTools(ISketchup sketchup, ISketchupFactory sketchupFactory)
        {
            // Here the handle size is the full length, not a diameter: a 2 m light reports 78.74
            // in, and the callback converts the new size straight back to meters. The record is
            // replaced through a `with` copy.
            yield return new ResizeAction(() => Model.GetCurrentTransformation(), () => LengthUnitConverter.MeterToInch(Data.Length), dvec3.UnitY, MinLightSize, MaxLightSize, (transformation, size) =>
            {
                Data = Data with {Length = LengthUnitConverter.InchToMeter(size)};
                Model.Move(sketchup.ActiveModel, transformation);
            });
            // The roll handle sits 15 units along local Z, and the yaw handle (next line) sits 15
            // units along X.
            yield return new RotationAction(() => Model.GetCurrentTransformation(), () => dvec3.UnitZ * 15, () => Model.RollAngle, angle => Model.RollAngle = angle);
            yield return new RotationAction(() => Model.GetCurrentTransformation(), () => dvec3.UnitX * 15, () => Model.YawAngle, angle => Model.YawAngle = angle);
        }

        public override CombinedVertexIndexBuffer CreateProxyGeometry()
        {
            // The length is converted from meters; the radius is the fixed CylinderRadius, with 16
            // segments.
            return LightProxyGenerator.CreateCylinder(LengthUnitConverter.MeterToInch(Data.Length), CylinderRadius, 16);
        }

        public override BoundingBox GetProxyExtents()
        {
            // The box is centered on the origin. A 1 m light gives ±19.685 in along Y and
            // ±CylinderRadius along X and Z.
            var halfLength = LengthUnitConverter.MeterToInch(Data.Length) / 2;
            var halfSize = new dvec3(CylinderRadius, halfLength, CylinderRadius);
            return new BoundingBox
            {
                Minimum = -halfSize,
                Maximum = halfSize,
            };
        }

        public override BoundingBox GetToolExtents()
        {
            return GetTransformedProxyExtents();
        }

        public override void DrawTool(IView view)
        {
            DrawTransformedProxy(view);
        }

        /// <summary>
        /// Same 0.01 m to 3 m limits as the disk light, here applied to the length.
        /// </summary>
        private static readonly double MinLightSize = LengthUnitConverter.MeterToInch(0.01);
        private static readonly double MaxLightSize = LengthUnitConverter.MeterToInch(3);

        /// <summary>
        /// Used by both the proxy geometry and its extents, so the two stay consistent.
        /// </summary>
        private const double CylinderRadius = 1;
    }
}
