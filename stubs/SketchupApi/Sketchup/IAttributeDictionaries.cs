// Stand-in for the SketchUp host API: the attribute dictionaries of an entity or model (Ruby Sketchup::AttributeDictionaries). Its Parent is the owner.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IAttributeDictionaries : IEntity, IEnumerable<IAttributeDictionary>
{
    IAttributeDictionary? this[string name] { get; }
}
