using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Dummy implementation of <see cref="IEditTransformCache" />. Can be used if any potentially expensive code should be avoided.
/// </summary>
public class DummyEditTransformCache : IEditTransformCache
{
    /// <inheritdoc />
    public dmat4 GetEditTransform(IEntitiesHost entitiesHost)
    {
        // Every host is treated as untransformed, so coordinates pass through unchanged.
        return dmat4.Identity;
    }
}
