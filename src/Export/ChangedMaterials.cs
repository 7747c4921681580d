using System.Collections.Generic;
using System.Linq;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Contains data about the changes done to the materials.
/// </summary>
public class ChangedMaterials
{
    /// <summary>
    /// Gets the materials to export that have been modified since the last export.
    /// </summary>
    public List<IMaterial> ModifiedMaterials { get; } = new();

    /// <summary>
    /// Gets the materials to export that have been removed since the last export.
    /// </summary>
    public List<EntityId> RemovedMaterialIds { get; } = new();

    /// <summary>
    /// Gets a value indicating whether there is any data in here or not.
    /// </summary>
    public bool HasData => ModifiedMaterials.Any() || RemovedMaterialIds.Any();
}
