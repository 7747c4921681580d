/*
 * Holds the required dictionary name, set only during object initialization.
 */
namespace Eltador.Sketchup.Plugin
{
    public class EmbeddedDataObjectConfiguration
    {
        public required string DictionaryName { get; init; }
    }
}
