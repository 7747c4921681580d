using System;
using Eltador.Cad.Assets;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serializes and deserializes asset attributes to the sketchup model.
/// </summary>
public class AssetAttributeSerializer
{
    public const string DictionaryName = "Eltador.Asset";
    public const string IdKey = "Id";
    public const string SourceKey = "Source";

    private const string RemoteSource = "REMOTE";
    private const string LocalSource = "LOCAL";

    /// <summary>
    /// Tries to read an asset from the definition.
    /// </summary>
    /// <param name="definition">The definition to read from.</param>
    /// <returns>The reference to an asset or <c>null</c> if there was no asset in the definition.</returns>
    public (Guid Id, AssetSourceType AssetSource)? ReadFrom(IComponentDefinition definition)
    {
        // Passing false only looks the dictionary up, so a definition without asset data gives
        // null here.
        var attributes = definition.AttributeDictionary(DictionaryName, false);

        if (attributes is null)
        {
            return null;
        }

        var idString = attributes[IdKey];
        if (string.IsNullOrEmpty(idString))
        {
            return null;
        }

        var sourceString = attributes[SourceKey];
        // A missing or empty source is read as Remote. Any other unknown value makes
        // ToAssetSourceType throw.
        var source = string.IsNullOrEmpty(sourceString) ? AssetSourceType.Remote : ToAssetSourceType(sourceString);

        // A malformed id makes the Guid constructor throw a FormatException, and nothing here
        // catches it.
        return (new Guid(idString), source);
    }

    /// <summary>
    /// Writes an asset reference to the definition.
    /// </summary>
    /// <param name="definition">The definition to write to.</param>
    /// <param name="asset">The reference to write.</param>
    public void WriteTo(IComponentDefinition definition, PlaceableAsset asset)
    {
        // Passing true asks for the dictionary to be created when it is missing, hence the
        // null-forgiving operator.
        var attributes = definition.AttributeDictionary(DictionaryName, true)!;
        attributes[IdKey] = asset.Id.ToString();
        attributes[SourceKey] = ToSerializedString(asset.AssetSource);
    }

    private string ToSerializedString(AssetSourceType assetSource)
    {
        return assetSource switch
        {
            AssetSourceType.Remote => RemoteSource,
            AssetSourceType.Local => LocalSource,
            _ => throw new ArgumentOutOfRangeException(nameof(assetSource))
        };
    }

    /// <summary>
    /// Only the two constants above are accepted. Any other stored string throws out of ReadFrom.
    /// </summary>
    private AssetSourceType ToAssetSourceType(string serializedString)
    {
        return serializedString switch
        {
            RemoteSource => AssetSourceType.Remote,
            LocalSource => AssetSourceType.Local,
            _ => throw new ArgumentOutOfRangeException(nameof(serializedString))
        };
    }
}
