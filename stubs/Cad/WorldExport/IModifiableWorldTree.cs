// Stand-in for the renderer's world export library: the exported world that a live sync session keeps and edits.
using Eltador.Cad.ExportedWorld;

namespace Eltador.WorldExport;

public interface IModifiableWorldTree
{
    ExportedInstance RootInstance { get; }
    bool HasData { get; }
    void Clear();
    void Set(ExportedInstance root);
    /// <summary>A new dictionary of all definitions by id, free for the caller to add to.</summary>
    Dictionary<ExportId, ExportedDefinition> CreateOverlayComponentDefinitions();
    ExportedDefinition GetDefinition(ExportId id);
    bool TryGetDefinition(ExportId id, out ExportedDefinition definition);
    ExportedInstance GetInstance(ExportId id);
    /// <summary>Puts updated in the place of every definition with old's id and rebuilds the parents up to the root.</summary>
    void Replace(ExportedDefinition oldDefinition, ExportedDefinition updatedDefinition);
    /// <summary>Puts updated in the place of every instance with old's id and rebuilds the parents up to the root.</summary>
    void Replace(ExportedInstance oldInstance, ExportedInstance updatedInstance);
}
