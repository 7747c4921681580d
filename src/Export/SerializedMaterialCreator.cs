/*
 * Maps a material in both directions between the host's stored form and the renderer's record.
 * CreateMaterial always takes name, color, opacity, texture and texture size from the native data.
 * When a string dictionary is given, it overlays the renderer-only properties parsed from that
 * dictionary. CreateAttributes writes the same properties back under the same keys. The paired
 * switch methods translate between renderer enums and serialized enums, so a value written by one
 * side reads back unchanged, except members with no arm, which become Generic or None.
 */
using System.Globalization;
using Eltador.Cad.Materials;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Converts between the renderer's <see cref="Material"/> and its serialized form: the host's own
/// material data (<see cref="NativeMaterialData"/>) plus the renderer-only properties as string values
/// (enums by their fixed numbers, colors as HTML hex codes, numbers in invariant culture).
/// </summary>
public class SerializedMaterialCreator
{
    /// <summary>
    /// These key strings are the contract between CreateAttributes and CreateMaterial; renaming one
    /// makes values stored under the old key unreadable, so that property silently falls back to
    /// its default.
    /// </summary>
    private const string TypeKey = "MaterialType";
    private const string ReflectivityKey = "Reflectivity";
    private const string GlossinessKey = "Glossiness";
    private const string BumpMapKindKey = "BumpMapKind";
    private const string BumpMapStrengthKey = "BumpMapStrength";
    private const string BumpMapSourceKey = "BumpMapSource";
    private const string BumpMapPathKey = "BumpMapPath";
    private const string EmissiveColorKey = "EmissiveColor";

    /// <summary>
    /// Builds the renderer's material; properties missing from <paramref name="attributes"/> keep the
    /// material's defaults.
    /// </summary>
    public Material CreateMaterial(NativeMaterialData data, IReadOnlyDictionary<string, string>? attributes)
    {
        var material = new Material
        {
            Name = data.Name,
            Color = data.Color.ToDvec3(),
            Opacity = data.Opacity,
            Texture = data.TextureSource,
            TextureSize = data.TextureSize
        };

        if (attributes is null)
        {
            return material;
        }

        // A missing or unparsable source counts as SKETCHUP, and then BumpMapPath is null even
        // when a path string is stored; only TEXTURE_PATH_ABSOLUTE lets the stored path through.
        var bumpMapSource = (SerializedTextureSource)GetInt(attributes, BumpMapSourceKey, (int)SerializedTextureSource.SKETCHUP);
        // Each property is parsed on its own, so one bad value resets only that property:
        // Glossiness "0,5" fails the invariant parse and keeps material.Glossiness, while a
        // MaterialType of 99 casts without error and reaches Generic through ToKind's default arm.
        return material with
        {
            Kind = ToKind((SerializedMaterialType)GetInt(attributes, TypeKey, (int)SerializedMaterialType.GENERIC)),
            Reflectivity = GetDouble(attributes, ReflectivityKey, material.Reflectivity),
            Glossiness = GetDouble(attributes, GlossinessKey, material.Glossiness),
            BumpMapKind = ToBumpMapKind((SerializedBumpMapKind)GetInt(attributes, BumpMapKindKey, (int)SerializedBumpMapKind.UNDEFINED)),
            BumpMapStrength = GetDouble(attributes, BumpMapStrengthKey, material.BumpMapStrength),
            BumpMapPath = bumpMapSource == SerializedTextureSource.TEXTURE_PATH_ABSOLUTE && attributes.TryGetValue(BumpMapPathKey, out var path) ? path : null,
            EmissiveColor = attributes.TryGetValue(EmissiveColorKey, out var color) ? ColorSerializer.ToColor(color).ToDvec3() : material.EmissiveColor
        };
    }

    /// <summary>
    /// The serialized form of the renderer-only properties of <paramref name="material"/>.
    /// </summary>
    public Dictionary<string, string> CreateAttributes(Material material)
    {
        // Every key is always written, defaults included; with no bump map path the path is
        // written as an empty string and the source as SKETCHUP, which CreateMaterial reads back
        // as null because it checks the source, not the path.
        var values = new Dictionary<string, string>
        {
            [TypeKey] = ((int)ToSerialized(material.Kind)).ToString(CultureInfo.InvariantCulture),
            [ReflectivityKey] = material.Reflectivity.ToString("R", CultureInfo.InvariantCulture),
            [GlossinessKey] = material.Glossiness.ToString("R", CultureInfo.InvariantCulture),
            [BumpMapKindKey] = ((int)ToSerialized(material.BumpMapKind)).ToString(CultureInfo.InvariantCulture),
            [BumpMapStrengthKey] = material.BumpMapStrength.ToString("R", CultureInfo.InvariantCulture),
            [BumpMapSourceKey] = ((int)(material.BumpMapPath is null ? SerializedTextureSource.SKETCHUP : SerializedTextureSource.TEXTURE_PATH_ABSOLUTE)).ToString(CultureInfo.InvariantCulture),
            [BumpMapPathKey] = material.BumpMapPath ?? string.Empty,
            [EmissiveColorKey] = ColorSerializer.FromColor(SerializedColor.FromDvec3(material.EmissiveColor))
        };
        return values;
    }

    private static int GetInt(IReadOnlyDictionary<string, string> values, string key, int fallback)
    {
        // Falls back when the key is missing or the text is not an integer in invariant culture;
        // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " -3 " gives
        // -3.
        return values.TryGetValue(key, out var text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : fallback;
    }

    private static double GetDouble(IReadOnlyDictionary<string, string> values, string key, double fallback)
    {
        // NumberStyles.Float accepts a decimal point and an exponent but no thousands separator,
        // so "1e-3" gives 0.001 and "1,000" gives the fallback; the "R" strings written by
        // CreateAttributes parse back to the same double.
        return values.TryGetValue(key, out var text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : fallback;
    }

    /// <summary>
    /// GENERIC and any number without an arm map to Generic.
    /// </summary>
    private static MaterialKind ToKind(SerializedMaterialType type) => type switch
    {
        SerializedMaterialType.GRASS => MaterialKind.Grass,
        SerializedMaterialType.WATER => MaterialKind.Water,
        SerializedMaterialType.FOLIAGE => MaterialKind.Foliage,
        SerializedMaterialType.CLEARCOAT => MaterialKind.Clearcoat,
        SerializedMaterialType.CARPET => MaterialKind.Carpet,
        SerializedMaterialType.SELF_ILLUMINATED => MaterialKind.SelfIlluminated,
        _ => MaterialKind.Generic
    };

    /// <summary>
    /// Must stay in step with ToKind: a kind with an arm in only one of the two switches
    /// round-trips to Generic.
    /// </summary>
    private static SerializedMaterialType ToSerialized(MaterialKind kind) => kind switch
    {
        MaterialKind.Grass => SerializedMaterialType.GRASS,
        MaterialKind.Water => SerializedMaterialType.WATER,
        MaterialKind.Foliage => SerializedMaterialType.FOLIAGE,
        MaterialKind.Clearcoat => SerializedMaterialType.CLEARCOAT,
        MaterialKind.Carpet => SerializedMaterialType.CARPET,
        MaterialKind.SelfIlluminated => SerializedMaterialType.SELF_ILLUMINATED,
        _ => SerializedMaterialType.GENERIC
    };

    /// <summary>
    /// UNDEFINED and any unknown number map to None; keep in step with the ToSerialized overload
    /// for bump maps, or a kind round-trips to None.
    /// </summary>
    private static BumpMapKind ToBumpMapKind(SerializedBumpMapKind kind) => kind switch
    {
        SerializedBumpMapKind.BUMP => BumpMapKind.Bump,
        SerializedBumpMapKind.NORMAL => BumpMapKind.Normal,
        SerializedBumpMapKind.DISPLACEMENT => BumpMapKind.Displacement,
        _ => BumpMapKind.None
    };

    private static SerializedBumpMapKind ToSerialized(BumpMapKind kind) => kind switch
    {
        BumpMapKind.Bump => SerializedBumpMapKind.BUMP,
        BumpMapKind.Normal => SerializedBumpMapKind.NORMAL,
        BumpMapKind.Displacement => SerializedBumpMapKind.DISPLACEMENT,
        _ => SerializedBumpMapKind.UNDEFINED
    };
}
