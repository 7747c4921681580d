using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// What one transaction (or undo/redo step) changed in the rendered model.
/// </summary>
public class SketchupTransactionChanges
{
    public ChangedGeometry Geometry { get; } = new();

    public ChangedMaterials Materials { get; } = new();

    public ChangedLayers Layers { get; } = new();

    public bool IsUndoRedo { get; set; }

    public bool HasRemovedDefinition { get; set; }

    public IModel Model { get; set; } = null!;

    public bool HasData => Geometry.HasData || Materials.HasData || Layers.HasChanges || HasRemovedDefinition;
}
