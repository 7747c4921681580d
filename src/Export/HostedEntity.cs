using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// An entity and its hosting entities host that contains the world transform and looks farer than <see cref="IEntity.Parent" />.
/// </summary>
public record HostedEntity(IEntity Entity, IEntitiesHost Host);
