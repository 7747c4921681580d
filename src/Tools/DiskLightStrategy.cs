/*
 * Places and edits a disk-shaped light. The targeted tool model supplies the placement
 * transformation and an optional target, and the light data holds the radius in meters. Proxy
 * geometry and proxy extents are built in inches from that radius, raised to at least one inch.
 * The extra edit tool is a resize handle along X that writes a new radius back into the data and
 * moves the model. Once a target is set, drawing and tool extents switch from the disk proxy to a
 * dashed center-to-target line plus a conical frustum as long as the center-target distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eltador.Cad.CustomObjects;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.UnitConversion;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools
{
    public class DiskLightStrategy : GenericLightStrategy<DiskLight, TargetedToolModel>
    {
        public DiskLightStrategy(CustomObjectSerializer customObjectSerializer) : base(customObjectSerializer)
        {
        }

        protected override string NameForDefinition => "Eltador.DiskLight";

        public override IEnumerable<ToolAction> CreateAdditionalEditTools(ISketchup sketchup, ISketchupFactory sketchupFactory)
        {
            // The handle works on the diameter: the getter reports twice the radius in inches, and
            // the callback halves the new size before converting. A 10 inch handle size becomes a
            // 5 inch radius (0.127 m). Sizes are bounded by MinLightSize and MaxLightSize.
            yield return new ResizeAction(() => Model.GetCurrentTransformation(), () => LengthUnitConverter.MeterToInch(Data.LightSourceRadius * 2), dvec3.UnitX, MinLightSize, MaxLightSize, (transformation, size) =>
            {
                // The record is replaced through a `with` copy instead of being changed in place,
                // so anything holding the old Data instance keeps the old radius.
                Data = Data with {LightSourceRadius = LengthUnitConverter.InchToMeter(size / 2)};
                Model.Move(sketchup.ActiveModel, transformation);
            });
        }

        public override CustomObjects.CombinedVertexIndexBuffer CreateProxyGeometry()
        {
            // A radius below MinRadius is raised to it, so a 0.01 m light (about 0.39 in) is drawn
            // with a 1 inch radius, using 16 segments.
            return CustomObjects.LightProxyGenerator.CreateDisk(Math.Max(LengthUnitConverter.MeterToInch(Data.LightSourceRadius), MinRadius), 16);
        }

        public override BoundingBox GetProxyExtents()
        {
            // Uses the same clamped radius as CreateProxyGeometry, so the box matches the proxy. Z
            // is zero at both ends because the disk lies flat in the local XY plane.
            var radius = Math.Max(LengthUnitConverter.MeterToInch(Data.LightSourceRadius), MinRadius);
            return new BoundingBox
            {
                Minimum = -new dvec3(radius, radius, 0),
                Maximum = new dvec3(radius, radius, 0),
            };
        }

        public override BoundingBox GetToolExtents()
        {
            if (!Model.Target.HasValue)
                return GetTransformedProxyExtents();

            // Center is read with .Value, so it must be set whenever Target is. Only the length of
            // this vector is used; the orientation comes from the transformation.
            var direction = Model.Target.Value - Model.Center.Value;
            var transformation = Model.GetCurrentTransformation();
            // The frustum takes the unclamped radius in inches, not the MinRadius-adjusted one
            // used by the proxy.
            var triangles = ToolUtils.CreateConicalFrustumTriangles(direction.Length, LengthUnitConverter.MeterToInch(Data.LightSourceRadius));
            return BoundingBox.Create(transformation, triangles);
        }

        public override void DrawTool(IView view)
        {
            if (!Model.Target.HasValue)
            {
                DrawTransformedProxy(view);
                return;
            }

            var center = Model.Center.Value;
            var target = Model.Target.Value;

            view.SetColorFromLine(center, target);
            view.SetLineStipple(LineStipplePattern.Dashed);
            view.SetLineWidth(1);
            view.DrawLine(center, target);

            view.SetDrawingColor(ToolUtils.HighlightColor);

            var transformation = Model.GetCurrentTransformation();
            // The frustum is built in local space, and each vertex is lifted to w = 1 so that the
            // transformation's translation is applied before .xyz is taken.
            var triangles = ToolUtils.CreateConicalFrustumTriangles((target - center).Length, LengthUnitConverter.MeterToInch(Data.LightSourceRadius))
                .Select(x => (transformation * new dvec4(x, 1)).xyz).ToArray();
            
            view.DrawTriangles(triangles);
        }

        /// <summary>
        /// Diameter limits for the resize handle, from 0.01 m to 3 m, converted to inches once when
        /// the type is initialized.
        /// </summary>
        private static readonly double MinLightSize = LengthUnitConverter.MeterToInch(0.01);
        private static readonly double MaxLightSize = LengthUnitConverter.MeterToInch(3);

        /// <summary>
        /// Lower bound, in inches, for the radius of the drawn disk and its extents.
        /// </summary>
        private const double MinRadius = 1;
    }
}
