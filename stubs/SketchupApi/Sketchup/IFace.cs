// Stand-in for the SketchUp host API: a face (Ruby Sketchup::Face).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IFace : IDrawingElement
{
    IMaterial? BackMaterial { get; }

    /// <summary>The face triangulated (Ruby Face#mesh), in the coordinates of its entities (model coordinates inside the open group or instance).</summary>
    IPolygonMesh Mesh();
}
