// Stand-in for the SketchUp host API: the entities of a model or definition (Ruby Sketchup::Entities).
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IEntities : IEnumerable<IEntity>
{
    IEntitiesHost Parent { get; }

    /// <summary>The active section plane of these entities, or null.</summary>
    ISectionPlane? ActiveSectionPlane { get; }

    void AddObserver(IEntitiesObserver observer);

    void RemoveObserver(IEntitiesObserver observer);

    /// <summary>Erases everything, then adds one face per triangle (indices into vertices, three a triangle).</summary>
    void ClearAndAddFaces(dvec3[] vertices, int[] triangleIndices);

    /// <summary>Adds the twelve edges of the box.</summary>
    void AddBoundingBoxEdges(dvec3 min, dvec3 max);
}
