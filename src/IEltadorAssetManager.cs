/*
 * Finds or creates the SketchUp component definition for a placeable asset in a model. TryGet
 * reports whether one exists, and Create builds a new one. GetTransformation derives the asset's
 * matrix from a base matrix.
 */
using Eltador.Cad.Assets;
using Eltador.Cad.Models;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin
{
	public interface IEltadorAssetManager
	{
		bool TryGetAssetComponentDefinition(IModel model, PlaceableAsset asset, out IComponentDefinition componentDefinition);

		IComponentDefinition CreateAssetComponentDefinition(IModel model, PlaceableAsset asset);

		GlmSharp.dmat4 GetTransformation(GlmSharp.dmat4 baseTransformation);
	}
}
