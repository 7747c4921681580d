// Stand-in for the SketchUp host API: observer of a model's shadow info (Ruby Sketchup::ShadowInfoObserver).
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IShadowInfoObserver
{
    void OnShadowInfoChanged(IShadowInfo shadowInfo, ShadowInfoChangeType type);
}
