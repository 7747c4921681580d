/*
 * Holds the pose of a tool that is placed at a point and turned about two axes. The transformation
 * it was initialized with is kept. The current transformation re-centers that stored one at Center
 * after applying yaw about its old Z axis and roll about its old X axis. The single move handle
 * changes only Center.
 */
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;
using System;
using System.Collections.Generic;

namespace Eltador.Sketchup.Plugin.Tools;

public class RotatedToolModel : ToolBaseModel
{
	private dmat4 _oldTransformation = dmat4.Identity;
	public dvec3? Center { get; set; }
	public double YawAngle { get; set; }
	public double RollAngle { get; set; }
	public override bool IsValid => Center.HasValue;

	public override dmat4 GetCurrentTransformation()
	{
		if (Center.HasValue)
		{
			var position = Center.Value;
			var rolled = dmat4.Identity;
			if (!RollAngle.Equals(0))
			{
				// The rotation axes come from the stored transformation's X and Z directions, so
				// the angles are relative to the pose at initialization.
				var rollAxis = (_oldTransformation * dvec4.UnitX).xyz;
				rolled = dmat4.Rotate(RollAngle, rollAxis);
			}

			var yawed = dmat4.Identity;
			if (!YawAngle.Equals(0))
			{
				var yawAxis = (_oldTransformation * dvec4.UnitZ).xyz;
				yawed = dmat4.Rotate(YawAngle, yawAxis);
			}

			// Read right to left: the old pose is moved to the origin, yawed, rolled, then moved
			// to Center.
			return dmat4.Translate(position) * rolled * yawed * dmat4.Translate(-(_oldTransformation * dvec4.UnitW).xyz) * _oldTransformation;
		}

		return dmat4.Identity;
	}

	public override void InitializeFromTransformation(IModel model, dmat4 transformation)
	{
		// Both angles are reset, so a new pose starts without carried-over rotation.
		_oldTransformation = transformation;
		Center = transformation.Column3.xyz;
		RollAngle = 0;
		YawAngle = 0;
	}

	public void Move(IModel model, dmat4 transformation)
	{
		InitializeFromTransformation(model, transformation);
	}

	public override IEnumerable<ToolAction> GetActions(ISketchup sketchup, ISketchupFactory sketchupFactory)
	{
		yield return new MovePointAction(sketchup, sketchupFactory, () => Center, x => Center = x);
	}
}
