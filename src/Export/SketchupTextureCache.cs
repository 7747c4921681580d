using Eltador.Cad.Materials;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Keeps extracted textures, so a texture is read from the host once however often its material is parsed.
/// A texture the host replaces is a new texture object and is extracted again.
/// </summary>
public class SketchupTextureCache
{
    private readonly Dictionary<ITexture, BitmapTextureSource> _textures = new();

    public BitmapTextureSource GetOrAdd(ITexture texture, Func<ITexture, BitmapTextureSource> extract)
    {
        if (!_textures.TryGetValue(texture, out var source))
        {
            source = extract(texture);
            _textures[texture] = source;
        }

        return source;
    }
}
