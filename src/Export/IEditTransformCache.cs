/*
 * Returns the edit transform of an entities host as a double-precision 4x4 matrix.
 */
using Eltador.Core;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Export
{
	public interface IEditTransformCache
	{
		dmat4 GetEditTransform(IEntitiesHost entitiesHost);
	}
}
