using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// An id of an entity and an identifier to its host.
/// </summary>
public record HostedEntityId(EntityId Id, IEntitiesHost Host);
