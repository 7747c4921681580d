/*
 * Wraps a material from the SketchUp library that belongs to no document. Its display name and
 * preview are computed once at construction from the parsed material; reading and writing the full
 * material data throw NotSupportedException.
 */
#nullable disable

using Eltador.Cad.Documents;
using Eltador.Cad.Materials;
using Eltador.Materials;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin;

public class SketchupLibraryMaterial : ICadMaterial
{
    public SketchupLibraryMaterial(IMaterial nativeMaterial,
                                   ISketchupMaterialParser materialParser)
    {
        Name = nativeMaterial.GetProperDisplayName();
        var material = materialParser.ParseMaterial(nativeMaterial, false);
        Preview = material.CreatePreview();
    }

    /// <summary>
    /// Library materials have no owning document, so this is null.
    /// </summary>
    public ICadDocument Document => null;

    public string Name { get; }

    public MaterialPreview Preview { get; }

    public Task<Material> ReadAsync() => throw new NotSupportedException("Not supported for material in SketchUp library");

    public Task WriteAsync(Material data) => throw new NotSupportedException("Not supported for material in SketchUp library");
}
