using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools;

/// <summary>
/// The placement of a custom object in the tools: the points the user picks and the
/// transformation made from them.
/// </summary>
public abstract class ToolBaseModel
{
    /// <summary>
    /// True once enough points are set to build a transformation.
    /// </summary>
    public abstract bool IsValid { get; }

    public abstract dmat4 GetCurrentTransformation();

    public abstract void InitializeFromTransformation(IModel model, dmat4 transformation);

    /// <summary>
    /// The actions that pick or move the model's points, in the order they are placed.
    /// </summary>
    public abstract IEnumerable<ToolAction> GetActions(ISketchup sketchup, ISketchupFactory sketchupFactory);
}
