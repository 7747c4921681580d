// Stand-in for the SketchUp host API: an attribute dictionary (Ruby Sketchup::AttributeDictionary). Its Parent is the dictionaries collection.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IAttributeDictionary : IEntity
{
    string Name { get; }

    string? this[string key] { get; set; }

    IEnumerable<string> GetKeys();

    /// <summary>Removes the key; returns its value, or null when it did not exist.</summary>
    string? DeleteKey(string key);
}
