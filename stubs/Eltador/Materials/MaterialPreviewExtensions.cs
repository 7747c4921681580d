// Stand-in for the maker's materials library: the preview the renderer shows for a material.
using Eltador.Cad.Materials;

namespace Eltador.Materials;

public static class MaterialPreviewExtensions
{
    /// <summary>The material's colour and texture as its preview.</summary>
    public static MaterialPreview CreatePreview(this Material material) => new(material.Color, material.Texture);
}
