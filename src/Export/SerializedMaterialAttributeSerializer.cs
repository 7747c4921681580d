using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Reads and writes the renderer-only material properties (their serialized form, see
/// <see cref="SerializedMaterialCreator"/>) in the material's "Eltador.Material" attribute dictionary.
/// </summary>
public class SerializedMaterialAttributeSerializer
{
    public const string DictionaryName = "Eltador.Material";

    /// <returns>The stored values, or null when the material has none.</returns>
    public IReadOnlyDictionary<string, string>? ReadFrom(IMaterial material)
    {
        var dictionary = material.AttributeDictionary(DictionaryName, false);
        if (dictionary is null)
        {
            return null;
        }

        return dictionary.GetKeys()
                         .Select(key => (key, value: dictionary[key]))
                         .Where(x => x.value is not null)
                         .ToDictionary(x => x.key, x => x.value!);
    }

    public void WriteTo(IMaterial material, IReadOnlyDictionary<string, string> values)
    {
        var dictionary = material.AttributeDictionary(DictionaryName, true)!;
        foreach (var (key, value) in values)
        {
            // Only changed values are written, so an unchanged write sends no change notifications.
            if (dictionary[key] != value)
            {
                dictionary[key] = value;
            }
        }
    }
}
