using System.Xml.Serialization;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Reads and writes the light of a definition as XML in its attribute dictionary.
/// </summary>
public class SerializedLightAttributesSerializer
{
    public const string DictionaryName = "Eltador.Light";
    public const string DataKey = "Data";

    private static readonly XmlSerializer Serializer = new(typeof(SerializedLight));

    /// <summary>
    /// Returns null when the definition carries no light.
    /// </summary>
    public SerializedLight? ReadFrom(IComponentDefinition definition)
    {
        string? xml = definition.AttributeDictionary(DictionaryName, false)?[DataKey];
        if (string.IsNullOrEmpty(xml))
            return null;

        using var reader = new StringReader(xml);
        return (SerializedLight?)Serializer.Deserialize(reader);
    }

    public void WriteTo(IComponentDefinition definition, SerializedLight light)
    {
        using var writer = new StringWriter();
        Serializer.Serialize(writer, light);
        definition.AttributeDictionary(DictionaryName, true)![DataKey] = writer.ToString();
    }
}
