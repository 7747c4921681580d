/*
 * Edits and previews a rectangular light whose width and length are stored in meters on Data and
 * converted to inches for every handle, proxy and drawing. Its pose comes from a
 * TargetedToolModel. Two resize handles change length along local Y and width along local X. Each
 * handle writes a new Data record and then re-initializes the model from the transformation the
 * handle reports. A rotation handle twists the light about its center-to-target line. With a
 * target, extents and drawing follow a frustum as deep as the center-to-target distance; without
 * one, the transformed proxy is used.
 */
using Eltador.Cad.CustomObjects;
using Eltador.ExtensionMethods;
using Eltador.Sketchup.Plugin.CustomObjects;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.UnitConversion;
using GlmSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eltador.Sketchup.Plugin.Tools;

public class RectangularLightStrategy(CustomObjectSerializer customObjectSerializer)
	: GenericLightStrategy<RectangularLight, TargetedToolModel>(customObjectSerializer)
{
	/// <summary>
	/// Handle limits are in inches, from 0.01 m to 3 m, because the resize actions read and report
	/// sizes in inches.
	/// </summary>
	private static readonly double MinLightSize = LengthUnitConverter.MeterToInch(0.01);
	private static readonly double MaxLightSize = LengthUnitConverter.MeterToInch(3.0);
	/// <summary>
	/// Floor in inches for the proxy edges, so a zero or tiny size still gives a visible quad.
	/// </summary>
	private const double MinLength = 2.0;

	protected override string NameForDefinition => "Eltador.RectangularLight";
	
	public override IEnumerable<ToolAction> CreateAdditionalEditTools(ISketchup sketchup, ISketchupFactory sketchupFactory)
	{
		// The length handle reads Data.Length in inches along local Y. On drag it stores the new
		// size back in meters, then calls Model.Move, which resets the stored transformation,
		// center, target and twist from the reported transformation.
		yield return new ResizeAction(() => Model.GetCurrentTransformation(),
			() => LengthUnitConverter.MeterToInch(Data.Length), dvec3.UnitY, MinLightSize, MaxLightSize,
			(transformation, size) =>
			{
				Data = Data with
				{
					Length = LengthUnitConverter.InchToMeter(size)
				};

				Model.Move(sketchup.ActiveModel, transformation);
			});

		yield return new ResizeAction(() => Model.GetCurrentTransformation(),
			() => LengthUnitConverter.MeterToInch(Data.Width), dvec3.UnitX, MinLightSize, MaxLightSize,
			(transformation, size) =>
			{
				Data = Data with
				{
					Width = LengthUnitConverter.InchToMeter(size)
				};

				Model.Move(sketchup.ActiveModel, transformation);
			});
		// Handle offset in inches: 15 for lengths under 60, otherwise a quarter of the length. For
		// example, a 100-inch length puts the handle at 25.
		static double GetRotationHandleDistance(double length)
		{
			if (length < 60.0) return 15.0;
			else return length / 4.0;
		}

		// The rotation handle sits along local Y and reads and writes the twist that the model
		// applies about the center-to-target axis.
		yield return new RotationAction(() => Model.GetCurrentTransformation(),
			() => dvec3.UnitY * GetRotationHandleDistance(LengthUnitConverter.MeterToInch(Data.Length)),
			() => Model.CenterTargetRotationAngle, angle => Model.CenterTargetRotationAngle = angle);
	}

	public override CombinedVertexIndexBuffer CreateProxyGeometry()
	{
		// Example: a 0.02 m width is about 0.79 inches and is raised to 2.
		double width = Math.Max(LengthUnitConverter.MeterToInch(Data.Width), MinLength);
		double length = Math.Max(LengthUnitConverter.MeterToInch(Data.Length), MinLength);

		double w = width / 2.0;
		double l = length / 2.0;

		// Quad centered on the origin in the local XY plane, spanning width on X and length on Y.
		// Triangles 0-1-3 and 0-3-2 share the diagonal from vertex 0 to vertex 3.
		var vertices = new[]
		{
			new dvec3(-w, -l, 0),
			new dvec3(w, -l, 0),
			new dvec3(-w, l, 0),
			new dvec3(w, l, 0),
		};

		var indices = new[]
		{
			0, 1, 3,
			0, 3, 2
		};

		return new CombinedVertexIndexBuffer
		{
			Vertices = vertices,
			Indices = indices
		};
	}

	public override BoundingBox GetToolExtents()
	{
		if (!Model.Target.HasValue)
			return GetTransformedProxyExtents();

		// The frustum depth is the center-to-target distance. Its vertices are built in local
		// space and handed to BoundingBox.Create together with the current transformation.
		dvec3 direction = Model.Target.Value - Model.Center.Value;
		var transformation = Model.GetCurrentTransformation();
		var vertices = ToolUtils.CreateFrustumTriangles(LengthUnitConverter.MeterToInch(Data.Width),
			LengthUnitConverter.MeterToInch(Data.Length),
			direction.Length);

		return BoundingBox.Create(transformation, vertices);
	}

	public override void DrawTool(IView view)
	{
		if (Model.Target.HasValue)
		{
			var center = Model.Center.Value;
			var target = Model.Target.Value;

			// A dashed line from center to target marks the aim.
			view.SetColorFromLine(center, target);
			view.SetLineStipple(LineStipplePattern.LongDash);
			view.SetLineWidth(1);
			view.DrawLine(center, target);

			var transformation = Model.GetCurrentTransformation();
			var direction = target - center;

			// The outline and the filled frustum are built in local coordinates. Each point is
			// taken as a homogeneous vector with w = 1 and multiplied by the transformation to
			// move it into model space.
			var outline = ToolUtils.CreateFrustumPolyLine(LengthUnitConverter.MeterToInch(Data.Width),
					LengthUnitConverter.MeterToInch(Data.Length),
					direction.Length)
				.Select(x => (transformation * new dvec4(x, 1.0)).xyz).ToArray();

			view.SetLineStipple(LineStipplePattern.LongDash);
			view.SetDrawingColor(ToolUtils.HighlightEdgeColor);
			view.DrawPolyline(outline);

			var vertices = ToolUtils.CreateFrustumTriangles(LengthUnitConverter.MeterToInch(Data.Width),
					LengthUnitConverter.MeterToInch(Data.Length),
					direction.Length)
				.Select(x => (transformation * new dvec4(x, 1.0)).xyz)
				.ToArray();

			view.SetDrawingColor(ToolUtils.HighlightColor);
			view.DrawTriangles(vertices);
		}
		else
			DrawTransformedProxy(view);
	}
}
