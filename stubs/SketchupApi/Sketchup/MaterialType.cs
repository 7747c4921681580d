// Stand-in for the SketchUp host API: the kind of a material (Ruby Material#materialType).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public enum MaterialType
{
    Solid,
    Textured
}
