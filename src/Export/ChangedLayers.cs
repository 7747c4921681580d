namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Represents all layers that have changed in some way and therefore should be exported.
/// </summary>
/// <remarks>
/// For now this is just a flag determining if the layer list has changed at all since the last export.
/// </remarks>
public class ChangedLayers
{
    /// <summary>
    /// Gets or sets a value indicating whether the list of layers has changed in some way.
    /// </summary>
    /// <remarks>
    /// This includes additions, removals, renamings and even changes in the visibility.
    /// </remarks>
    public bool HasChanges { get; set; }
}
