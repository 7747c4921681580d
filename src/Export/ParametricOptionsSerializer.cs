using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// This serializer is used to serialize and deserialize the parametric options of an package instance.
/// </summary>
public class ParametricOptionsSerializer
{
    public const string DictionaryName = "Eltador.ParametricOptions";
    public const string DataKey = "Data";

    public string ReadFrom(IComponentInstance instance)
    {
        // A missing dictionary gives null. Otherwise the value stored under DataKey is returned as
        // is.
        var attributeDictionary = instance.AttributeDictionary(DictionaryName, false);
        if (attributeDictionary is null)
        {
            return null;
        }

        return attributeDictionary[DataKey];
    }

    public void WriteTo(IComponentInstance instance, string parametricOptionsData)
    {
        var attributeDictionary = instance.AttributeDictionary(DictionaryName, true)!;
        // Null is stored as an empty string, so reading back after writing null gives "" rather
        // than null.
        attributeDictionary[DataKey] = parametricOptionsData ?? string.Empty;
    }
}
