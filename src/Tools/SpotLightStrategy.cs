/*
 * Edits a spot light whose beam angle is set by a handle at the target, with its pose taken from a
 * TargetedToolModel. The handle shows the beam radius at the target distance. A dragged radius is
 * converted back into a full angle clamped between 16 and 90 degrees. With a target, the tool
 * draws and bounds a cone from center to target. Without one, it uses a proxy cone whose length
 * follows Data.LuminousIntensity and whose radius follows that length and the beam angle.
 */
using Eltador.Cad.CustomObjects;
using Eltador.ExtensionMethods;
using Eltador.Sketchup.Plugin.CustomObjects;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eltador.Sketchup.Plugin.Tools;

public class SpotLightStrategy(CustomObjectSerializer customObjectSerializer)
	: GenericLightStrategy<SpotLight, TargetedToolModel>(customObjectSerializer)
{
	private static readonly double MaxBeamAngle = Calculator.DegreeToRadian(90);
	private static readonly double MinBeamAngle = Calculator.DegreeToRadian(16.0);
	
	protected override string NameForDefinition => "Eltador.SpotLight";

	public override IEnumerable<ToolAction> CreateAdditionalEditTools(ISketchup sketchup, ISketchupFactory sketchupFactory)
	{
		// The handle sits at the target, oriented along the aim. Radius is distance × tan(half
		// angle), so 10 units with a 90-degree beam gives 10. Dragging inverts this with atan2 and
		// doubles the result: radius 1 at distance 10 gives about 11.4 degrees, which is then
		// clamped to 16.
		yield return new ChangeRadiusAction(() => TargetLength() * Math.Tan(Data.BeamAngle / 2),
			radius =>
			{
				var length = TargetLength();
				var angle = Math.Atan2(radius, length) * 2;
				angle = angle.Clamp(MinBeamAngle, MaxBeamAngle);
				Data = Data with
				{
					BeamAngle = angle
				};
			},
			() => Model.Target.Value, () => Model.Target.Value - Model.Center.Value);
	}

	public override CombinedVertexIndexBuffer CreateProxyGeometry()
	{
		double length = LightProxyGenerator.CalculateLengthFromIntensity(Data.LuminousIntensity);
		double radius = LightProxyGenerator.CalculateConeRadius(length, Data.BeamAngle);
		return LightProxyGenerator.CreateCone(length, radius, 16);
	}

	public override BoundingBox GetProxyExtents()
	{
		double length = LightProxyGenerator.CalculateLengthFromIntensity(Data.LuminousIntensity);
		double radius = LightProxyGenerator.CalculateConeRadius(length, Data.BeamAngle);

		// The box spans ±radius in X and Y, and 0 to length in Z.
		return BoundingBox.Create(new dvec3(-radius, -radius, 0), new dvec3(radius, radius, length));
	}

	public override BoundingBox GetToolExtents()
	{
		if (Model.Target.HasValue)
		{
			var center = Model.Center.Value;
			var target = Model.Target.Value;

			var transformation = Model.GetCurrentTransformation();
			double length = (target - center).Length;
			// Uses the same radius formula as the handle, so the drawn cone's rim matches the
			// handle position.
			double radius = length * Math.Tan(Data.BeamAngle / 2);
			var vertices = ToolUtils.CreateConeTriangleFan(length, radius, 64);

			return BoundingBox.Create(transformation, vertices);
		}
		else
			return GetTransformedProxyExtents();
	}

	public override void DrawTool(IView view)
	{
		if (Model.Target.HasValue)
		{
			var center = Model.Center.Value;
			var target = Model.Target.Value;

			view.SetColorFromLine(center, target);
			view.SetLineStipple(LineStipplePattern.LongDash);
			view.SetLineWidth(1);
			view.DrawLine(center, target);

			var transformation = Model.GetCurrentTransformation();
			double length = (target - center).Length;
			double radius = length * Math.Tan(Data.BeamAngle / 2);
			var vertices = ToolUtils.CreateConeTriangleFan(length, radius, 64)
					.Select(x => (transformation * new dvec4(x, 1.0)).xyz).ToArray();
			
			view.SetDrawingColor(ToolUtils.HighlightColor);
			view.DrawTriangleFan(vertices);

			view.SetDrawingColor(ToolUtils.HighlightEdgeColor);
			// Skip(1) drops the fan's first vertex and keeps the rim for the edge outline.
			view.DrawPolyline(vertices.Skip(1).ToArray());
		}
		else
			DrawTransformedProxy(view);
	}

	private double TargetLength()
	{
		// Needs both Center and Target; .Value throws if either is null.
		return (Model.Target.Value - Model.Center.Value).Length;
	}
}
