using System.Collections.Generic;
using System.Linq;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Contains data about the changes done to the geometry.
/// </summary>
public class ChangedGeometry
{
    /// <summary>
    /// Gets a value indicating whether there is any data in here or not.
    /// </summary>
    public bool HasData => AddedEntities.Any() || ModifiedEntities.Any() || RemovedEntityIds.Any();

    /// <summary>
    /// Gets the entities to export that have been added since the last export.
    /// </summary>
    public List<HostedEntity> AddedEntities { get; } = new List<HostedEntity>();

    /// <summary>
    /// Gets the entities to export that have been modified since the last export.
    /// </summary>
    /// <remarks>
    /// This must also contain added entities as the receiver does not know yet that they are added entities,
    /// just seem them as modified didn't know they were there.
    /// </remarks>
    public List<HostedEntity> ModifiedEntities { get; } = new List<HostedEntity>();

    /// <summary>
    /// Gets the entities to export that have been removed since the last export.
    /// </summary>
    public List<HostedEntityId> RemovedEntityIds { get; } = new List<HostedEntityId>();
}
