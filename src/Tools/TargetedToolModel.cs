/*
 * Holds the pose of a tool aimed from Center toward Target, with a twist about that line. Its
 * transformation turns the stored transformation's Z axis onto the center-to-target direction,
 * applies the twist, and moves the result to Center. Before any initialization it builds a frame
 * from the center and direction alone. With no target, Z points down. Both points have move
 * handles.
 */
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;
using System;
using System.Collections.Generic;

namespace Eltador.Sketchup.Plugin.Tools;

public class TargetedToolModel : ToolBaseModel
{
	private dmat4? _oldTransformation;
	public dvec3? Center {get;set;}
	public dvec3? Target {get;set;}
	public double CenterTargetRotationAngle {get;set;}
	public override bool IsValid => Center.HasValue;

	public override dmat4 GetCurrentTransformation()
	{
		if (Center.HasValue)
		{
			var position = Center.Value;

			if (Target.HasValue)
			{
				var target = Target.Value;

				// With no stored pose, a fresh frame is built from the aim direction and the twist
				// angle is not applied.
				if (!_oldTransformation.HasValue)
					return Calculator.ArbitraryTransformationFromCenterUp(position, target - position);

				var oldTransformation = _oldTransformation.Value;

				var oldUp = (oldTransformation * dvec4.UnitZ).xyz;
				// Column 3 is the translation, the old position.
				var oldPosition = oldTransformation.Column3.xyz;

				var newUp = target - position;
				// This is the rotation taking old up to new up. Angles of 0.00001 or less skip it,
				// because the cross product is then near zero and gives no usable axis.
				var rotateAxis = dvec3.Cross(oldUp, newUp);
				var rotationAngle = ToolUtils.GetAngleBetween(oldUp, newUp);
				var fromDirectionToDirection = rotationAngle > 0.00001 ? dmat4.Rotate(rotationAngle, rotateAxis) : dmat4.Identity;
				var twist = dmat4.Identity;
				if (!CenterTargetRotationAngle.Equals(0))
				{
					twist = dmat4.Rotate(CenterTargetRotationAngle, newUp);
				}

				// Read right to left: the old pose is moved to the origin, turned to the new
				// direction, twisted about it, then moved to Center.
				return dmat4.Translate(position) * twist * fromDirectionToDirection * dmat4.Translate(-oldPosition) * oldTransformation;
			}

			return Calculator.ArbitraryTransformationFromCenterUp(position, -dvec3.UnitZ);
		}

		return dmat4.Identity;
	}

	public override void InitializeFromTransformation(IModel model, dmat4 transformation)
	{
		_oldTransformation = transformation;
		Center = transformation.Column3.xyz;
		// Target is found from Center along the pose's Z axis, and the twist resets.
		Target = ToolUtils.GetTargetFromDirection(model, Center.Value, (transformation * dvec4.UnitZ).xyz);
		CenterTargetRotationAngle = 0;
	}

	public void Move(IModel model, dmat4 transformation)
	{
		InitializeFromTransformation(model, transformation);
	}

	public override IEnumerable<ToolAction> GetActions(ISketchup sketchup, ISketchupFactory sketchupFactory)
	{
		yield return new MovePointAction(sketchup, sketchupFactory, () => Center, x => Center = x);
		yield return new MovePointAction(sketchup, sketchupFactory, () => Target, x => Target = x);
	}
}
