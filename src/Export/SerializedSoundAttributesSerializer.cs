using System.Xml.Serialization;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Reads and writes the sound of a definition as XML in its attribute dictionary.
/// </summary>
public class SerializedSoundAttributesSerializer
{
    public const string DictionaryName = "Eltador.Sound";
    public const string DataKey = "Data";

    private static readonly XmlSerializer Serializer = new(typeof(SerializedSound));

    /// <summary>
    /// Returns null when the definition carries no sound.
    /// </summary>
    public SerializedSound? ReadFrom(IComponentDefinition definition)
    {
        string? xml = definition.AttributeDictionary(DictionaryName, false)?[DataKey];
        if (string.IsNullOrEmpty(xml))
            return null;

        using var reader = new StringReader(xml);
        return (SerializedSound?)Serializer.Deserialize(reader);
    }

    public void WriteTo(IComponentDefinition definition, SerializedSound sound)
    {
        using var writer = new StringWriter();
        Serializer.Serialize(writer, sound);
        definition.AttributeDictionary(DictionaryName, true)![DataKey] = writer.ToString();
    }
}
