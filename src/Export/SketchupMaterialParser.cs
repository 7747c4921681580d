/*
 * Turns the model's materials into the renderer's materials, keyed by export id. For each material
 * the native values are collected into NativeMaterialData, and the stored renderer attributes are
 * read through the attribute serializer. SerializedMaterialCreator then merges the two. A texture
 * is extracted through the shared SketchupTextureCache, with ExtractTexture as the factory it is
 * given. That factory reduces an RGBA or BGRA bitmap to three channels when the bitmap has no
 * transparent pixel.
 */
using Eltador.Cad.ExportedWorld;
using Eltador.Cad.Materials;
using Eltador.Materials.Textures;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.UnitConversion;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Export;

public class SketchupMaterialParser : ISketchupMaterialParser
{
    private readonly ISketchupExportIdGenerator _idGenerator;
    private readonly ISketchupTextureExtractor _textureExtractor;
    private readonly SketchupTextureCache _textureCache;
    private readonly IAlphaMaskDetector _alphaMaskDetector;
    private readonly SerializedMaterialAttributeSerializer _attributeSerializer;
    private readonly SerializedMaterialCreator _materialCreator;

    public SketchupMaterialParser(
        ISketchupExportIdGenerator idGenerator,
        ISketchupTextureExtractor textureExtractor,
        SketchupTextureCache textureCache,
        IAlphaMaskDetector alphaMaskDetector,
        SerializedMaterialAttributeSerializer attributeSerializer,
        SerializedMaterialCreator materialCreator)
    {
        _idGenerator = idGenerator;
        _textureExtractor = textureExtractor;
        _textureCache = textureCache;
        _alphaMaskDetector = alphaMaskDetector;
        _attributeSerializer = attributeSerializer;
        _materialCreator = materialCreator;
    }

    /// <summary>
    /// Cancellation is checked before each material, so a cancel throws instead of returning a
    /// partial dictionary. Progress is reported as (done, total) after each material, e.g. (1, 3),
    /// (2, 3), (3, 3). Materials that get the same export id overwrite one another, and the later
    /// one wins.
    /// </summary>
    public Dictionary<ExportId, WorldGraphMaterial> ParseAllMaterialsAndTextures(IModel model, Action<Tuple<int, int>> progress, CancellationToken cancellationToken)
    {
        // Materialized first so the total count is known for progress reports.
        var materials = model.Materials.GetAllMaterials().ToArray();
        var result = new Dictionary<ExportId, WorldGraphMaterial>();
        for (int i = 0; i < materials.Length; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            result[_idGenerator.Export(materials[i])] = new WorldGraphMaterial(ParseMaterial(materials[i], true));
            progress(Tuple.Create(i + 1, materials.Length));
        }

        return result;
    }

    public Dictionary<ExportId, WorldGraphMaterial> ParseAllMaterialsFromExternalDocument(IReadOnlyDictionary<ExportId, IMaterial> materials, ISketchupExportIdGenerator idGenerator, CancellationToken cancellationToken)
    {
        // The keys already are the external document's ids; its materials are parsed like the model's.
        var result = new Dictionary<ExportId, WorldGraphMaterial>();
        foreach (var (id, material) in materials)
        {
            cancellationToken.ThrowIfCancellationRequested();
            result[id] = new WorldGraphMaterial(ParseMaterial(material, true));
        }

        return result;
    }

    public Material ParseMaterial(IMaterial material, bool shouldExtractTexture)
    {
        var texture = material.Texture;
        // TextureSource stays null when there is no texture or shouldExtractTexture is false, yet
        // TextureSize is still set whenever a texture exists, converted from inches by
        // LengthUnitConverter.InchToMeter.
        var data = new NativeMaterialData
        {
            Name = material.Name,
            Color = SerializedColor.FromDvec3(material.Color),
            Opacity = material.Alpha,
            TextureSource = texture is not null && shouldExtractTexture ? _textureCache.GetOrAdd(texture, ExtractTexture) : null!,
            TextureSize = texture is null ? default : new dvec2(LengthUnitConverter.InchToMeter(texture.Width), LengthUnitConverter.InchToMeter(texture.Height))
        };

        // Whatever ReadFrom returns, null included, is handed to CreateMaterial, which then keeps
        // the Material defaults for renderer-only properties.
        return _materialCreator.CreateMaterial(data, _attributeSerializer.ReadFrom(material));
    }

    /// <summary>
    /// An alpha channel without a single transparent pixel is dropped, so the renderer treats the texture as opaque.
    /// </summary>
    private BitmapTextureSource ExtractTexture(ITexture texture)
    {
        var source = _textureExtractor.ExtractTexture(texture);
        // Three-channel and other formats, and four-channel images that really use transparency,
        // pass through unchanged.
        if (source.PixelFormat is not (PixelFormat.Rgba or PixelFormat.BGRA) || _alphaMaskDetector.HasTransparentPixels(source))
        {
            return source;
        }

        // Treats the bitmap as tightly packed at 4 bytes per pixel: pixel i starts at byte 4i and
        // its first three bytes go to 3i, so a 2x2 image shrinks from 16 to 12 bytes.
        var pixelCount = source.PixelWidth * source.PixelHeight;
        var rgb = new byte[pixelCount * 3];
        for (int i = 0; i < pixelCount; i++)
        {
            Array.Copy(source.Bitmap, i * 4, rgb, i * 3, 3);
        }

        // Channel order is kept: Rgba becomes Rgb and BGRA becomes BGR.
        return source with { Bitmap = rgb, PixelFormat = source.PixelFormat == PixelFormat.Rgba ? PixelFormat.Rgb : PixelFormat.BGR };
    }
}
