/*
 * Places and edits a sound source drawn as a speaker-shaped billboard whose size grows with
 * Data.Volume. Two radius handles set the distance at full volume and the distance at zero volume.
 * These are kept in meters on Data and shown in inches. Each handle moves the other value when
 * needed, so the full-volume distance never exceeds the zero-volume distance. Drawing turns the
 * speaker and both distance disks about Z to face the camera. Placing writes Data into a new
 * component definition inside one named operation, then creates an instance at the model's
 * transformation.
 */
using Eltador.Cad.CustomObjects;
using Eltador.ExtensionMethods;
using Eltador.Sketchup.Plugin.CustomObjects;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;
using Eltador.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eltador.UnitConversion;

namespace Eltador.Sketchup.Plugin.Tools;

public class SoundStrategy(CustomObjectSerializer customObjectSerializer) : ICustomObjectStrategy
{
	private readonly CustomObjectSerializer _customObjectSerializer = customObjectSerializer;
	public Sound Data { get; set; }
	public PositionedToolModel Model { get; } = new();

	CustomObject ICustomObjectStrategy.Data => Data;
	ToolBaseModel ICustomObjectStrategy.Model => Model;

	public IEnumerable<ToolAction> CreateAdditionalEditTools(ISketchup sketchup, ISketchupFactory sketchupFactory)
	{
		// This handle sits at the center along +Z. Raising the full-volume radius past the
		// zero-volume one pushes that one out too. For example, full 5 m with zero 3 m stores both
		// as 5 m.
		yield return new ChangeRadiusAction(() => LengthUnitConverter.MeterToInch(Data.DistanceAtFullVolume),
			radius =>
			{
				radius = LengthUnitConverter.InchToMeter(radius);
				Data = Data with
				{
					DistanceAtFullVolume = radius,
					DistanceAtZeroVolume = Math.Max(Data.DistanceAtZeroVolume, radius)
				};
			},
			() => Model.Center.Value, () => dvec3.UnitZ);

		// This handle points along -Z. Shrinking the zero-volume radius below the full-volume one
		// pulls that one in to match.
		yield return new ChangeRadiusAction(() => LengthUnitConverter.MeterToInch(Data.DistanceAtZeroVolume),
			radius =>
			{
				radius = LengthUnitConverter.InchToMeter(radius);
				Data = Data with
				{
					DistanceAtZeroVolume = radius,
					DistanceAtFullVolume = Math.Min(Data.DistanceAtFullVolume, radius)
				};
			},
			() => Model.Center.Value, () => -dvec3.UnitZ);
	}

	public CombinedVertexIndexBuffer CreateProxyGeometry()
	{
		return CreateSpeakerContour(GetSize());
	}

	public BoundingBox GetProxyExtents()
	{
		double size = GetSize();
		// Y gets the same 2·size reach as X, so the box still holds the shape after DrawTool
		// rotates it about Z.
		var r = new dvec3(2 * size, 2 * size, 3 * size);
		return new BoundingBox
		{
			Minimum = -r,
			Maximum = r
		};
	}

	private double GetSize()
	{
		// Example: volume 40 gives size 4, and a volume of zero still gives size 2.
		return (Data.Volume / 20.0) + 2;
	}

	private CombinedVertexIndexBuffer CreateSpeakerContour(double size)
	{
		// Seven vertices in the local XZ plane, with six triangles fanning out from vertex 0. The
		// shape reaches x from -2·size to 2·size and z from -3·size to 3·size.
		var vertices = new[]
		{
			//center
			new dvec3(0.0, 0.0, 0.0),
			new dvec3(-2.0 * size, 0.0, size),
			new dvec3(0.0 * size, 0.0, size),
			new dvec3(2.0 * size, 0.0, 3 * size),
			new dvec3(-2.0 * size, 0.0, -size),
			new dvec3(0.0 * size, 0.0, -size),
			new dvec3(2.0 * size, 0.0, -3 * size),
		};

		var triangles = new[]
		{
			0, 2, 1,
			0, 3, 2,
			0, 6, 3,
			0, 5, 6,
			0, 4, 5,
			0, 1, 4,
		};

		return new CombinedVertexIndexBuffer
		{
			Indices = triangles,
			Vertices = vertices
		};
	}

	public BoundingBox GetToolExtents()
	{
		var boundingBox = GetProxyExtents();
		double d = LengthUnitConverter.MeterToInch(Data.DistanceAtZeroVolume);

		// Adds a flat square reaching the zero-volume distance in X and Y around the origin. The
		// union is then moved to Center.
		var draggerBox = new BoundingBox
		{
			Minimum = -new dvec3(d, d, 0),
			Maximum = new dvec3(d, d, 0)
		};

		boundingBox = boundingBox + draggerBox;

		return BoundingBox.Translate(boundingBox, Model.Center.Value);
	}

	public void DrawTool(IView view)
	{
		// The billboard rotation is applied to points before the model transformation, so the
		// speaker turns about its own Z axis.
		var transformation = Model.GetCurrentTransformation() * GetBillboardRotation(view);
		var vertices = CreateProxyGeometry().ToVertexBuffer().Select(x => (transformation * new dvec4(x, 1.0)).xyz).ToArray();

		view.SetDrawingColor(ToolUtils.HighlightColor);
		view.DrawTriangles(vertices);

		var normalRadiusVertices = ToolUtils.CreateDiskFan(LengthUnitConverter.MeterToInch(Data.DistanceAtFullVolume), 32).Select(v => (transformation * new dvec4(v, 1.0)).xyz).ToArray();

		// Translucent red fills the full-volume disk, and translucent green fills the ring out to
		// the zero-volume distance. Both use 32 as the subdivision count.
		view.SetDrawingColor(new gvec4<byte>(255, 0, 0, 35));
		view.DrawTriangleFan(normalRadiusVertices);

		var outerRadiusVertices = ToolUtils.CreateOuterDisk(LengthUnitConverter.MeterToInch(Data.DistanceAtFullVolume),
			LengthUnitConverter.MeterToInch(Data.DistanceAtZeroVolume), 32).Select(v => (transformation * new dvec4(v, 1.0)).xyz)
			.ToArray();

		view.SetDrawingColor(new gvec4<byte>(0, 255, 0, 35));
		view.DrawTriangles(outerRadiusVertices);
	}

	public IComponentInstance CreateDefinitionAndInstance(IModel model)
	{
		return model.RunOperation(SketchUp.Objects_Sound_Place_Name, () =>
		{
			// The definition name includes the sound file's name.
			var definition = model.CreateDefinition("Eltador.SoundSource " + Path.GetFileName(Data.SoundFilepath));
			_customObjectSerializer.Write(definition, Data);

			var transform = Model.GetCurrentTransformation();
			var component = model.CreateInstance(definition, transform);
			return component;
		});
	}

	public static dmat4 GetBillboardRotation(IView view)
	{
		var normal = view.Camera.Direction;
		// atan2(x, y) measures the camera direction's heading from +Y. Rotating by its negative
		// maps local +Y onto that heading, so the XZ-plane speaker faces the view. Camera pitch is
		// ignored.
		return dmat4.RotateZ(-Math.Atan2(normal.x, normal.y));
	}
}
