/*
 * Handles a point light drawn as a sphere whose radius grows with the base-10 logarithm of
 * luminous intensity. There are no extra edit tools, and extents and drawing both use the
 * transformed sphere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eltador.Cad.CustomObjects;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools
{
    public class PointLightStrategy : GenericLightStrategy<SphericalLight, PositionedToolModel>
    {
        public PointLightStrategy(CustomObjectSerializer customObjectSerializer) : base(customObjectSerializer)
        {
        }

        protected override string NameForDefinition => "Eltador.PointLight";

        public override IEnumerable<ToolAction> CreateAdditionalEditTools(ISketchup sketchup, ISketchupFactory sketchupFactory)
        {
            return Enumerable.Empty<ToolAction>();
        }

        public override CustomObjects.CombinedVertexIndexBuffer CreateProxyGeometry()
        {
            return CustomObjects.LightProxyGenerator.CreateSphere(CalculateRadius());
        }

        public override BoundingBox GetProxyExtents()
        {
            // A cube of side 2·radius centered on the origin, using the same radius as the sphere.
            var radius = CalculateRadius();
            return new BoundingBox
            {
                Minimum = new dvec3(-radius),
                Maximum = new dvec3(radius),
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

        private double CalculateRadius()
        {
            // Radius = 2·log10(intensity), at least MinRadius. An intensity of 1000 gives 6 and 10
            // gives 2. An intensity of 3 gives about 0.95, which is raised to 1, and 0 gives
            // negative infinity, which is also raised to 1.
            return Math.Max(Math.Log10(Data.LuminousIntensity) * 2, MinRadius);
        }

        private const double MinRadius = 1;
    }
}
