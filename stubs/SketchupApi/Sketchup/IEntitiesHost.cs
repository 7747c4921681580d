// Stand-in for the SketchUp host API: what owns an entities collection (a model or a component definition).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IEntitiesHost
{
}
