using System.Diagnostics.CodeAnalysis;
using Eltador.Cad.Assets;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin
{
    public class EltadorAssetManager : IEltadorAssetManager
    {
        private readonly AssetAttributeSerializer _serializer;
        public EltadorAssetManager(AssetAttributeSerializer serializer)
        {
            _serializer = serializer;
        }

        /// <summary>
        /// The name prefix check runs first so attributes are only read for likely candidates. A
        /// match also needs the same asset id and the same asset source.
        /// </summary>
        public bool TryGetAssetComponentDefinition(IModel model, PlaceableAsset asset, [NotNullWhen(true)] out IComponentDefinition? componentDefinition)
        {
            componentDefinition = model.Definitions()
                .FirstOrDefault(d =>
                {
                    if (!d.Name.StartsWith(asset.Name))
                        return false;

                    var values = _serializer.ReadFrom(d);
                    if (!values.HasValue)
                        return false;

                    var (assetId, assetSourceType) = values.Value;
                    return assetId == asset.Id && assetSourceType == asset.AssetSource;
                });

            return componentDefinition != null;
        }

        public IComponentDefinition CreateAssetComponentDefinition(IModel model, PlaceableAsset asset)
        {
            // The definition is named after the asset. Lookup uses only a prefix match on that
            // name, so a renamed or suffixed copy is still found.
            var componentDefinition = model.CreateDefinition(asset.Name);
            var points = GetPointsInWorldspace(asset.Points);
            componentDefinition.Entities.ClearAndAddFaces(points, asset.TriangleIndices);
            _serializer.WriteTo(componentDefinition, asset);

            return componentDefinition;
        }

        public dmat4 GetTransformation(dmat4 baseTransformation)
        {
            //Get the transformation from world space to model space for the instance, 
            //and preconcatenate it with the transformation provided by Eltador. This results in a 
            //transformation from Eltador space to model space that, when concatenated with a 
            //transformation from model space to world space will be equal to just the 
            //transformation provided by Eltador. In practice, this fixes rotations for Sketchup 7 and 8, 
            //which return non-identity model-space-to-world-space tformations for newly placed assets.
            return SketchupGeometryParser.WorldTransformationInverse * baseTransformation;
        }

        /// <summary>
        /// Swaps axes from (x, y, z) to (x, -z, y) and converts meters to inches. For example, (1,
        /// 2, 0) becomes (1, 0, 2) / 0.0254, which is about (39.37, 0, 78.74).
        /// </summary>
        private dvec3[] GetPointsInWorldspace(vec3[] points)
        {
            return points.Select(p =>
            {
                var eltadorPoint = new dvec3(p.x, -p.z, p.y);
                return eltadorPoint / 0.0254;
            }).ToArray();
        }
    }
}
