using Eltador.Cad.Materials;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.UnitConversion;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Writes the renderer's material onto a host material: the name is kept; color, opacity, texture and
/// texture size go to the material itself, the renderer-only properties to its attribute dictionary.
/// </summary>
public class SketchupMaterialUpdater : ISketchupMaterialUpdater
{
    private readonly SerializedMaterialAttributeSerializer _attributeSerializer;
    private readonly SerializedMaterialCreator _materialCreator;

    public SketchupMaterialUpdater(SerializedMaterialAttributeSerializer attributeSerializer, SerializedMaterialCreator materialCreator)
    {
        _attributeSerializer = attributeSerializer;
        _materialCreator = materialCreator;
    }

    public void UpdateMaterial(IMaterial material, Material data)
    {
        material.Color = data.Color;
        material.Alpha = data.Opacity;

        if (data.Texture is { } texture)
        {
            var bytesPerPixel = texture.PixelFormat is PixelFormat.Rgba or PixelFormat.BGRA ? 4 : 3;
            material.SetTexture(texture.FilenameHint, texture.PixelWidth, texture.PixelHeight, bytesPerPixel * 8, ToHostByteOrder(texture, bytesPerPixel));
            material.Texture!.Width = LengthUnitConverter.MeterToInch(data.TextureSize.x);
            material.Texture.Height = LengthUnitConverter.MeterToInch(data.TextureSize.y);
        }
        else if (material.Texture is not null)
        {
            material.ClearTexture();
        }

        _attributeSerializer.WriteTo(material, _materialCreator.CreateAttributes(data));
    }

    /// <summary>
    /// The host keeps pixels as RGB(A) on macOS and BGR(A) elsewhere (see <see cref="ImageRepTextureExtractor"/>).
    /// </summary>
    private static byte[] ToHostByteOrder(BitmapTextureSource texture, int bytesPerPixel)
    {
        var isBgr = texture.PixelFormat is PixelFormat.BGR or PixelFormat.BGRA;
        if (isBgr != OperatingSystem.IsMacOS())
        {
            return texture.Bitmap;
        }

        var data = (byte[])texture.Bitmap.Clone();
        for (int i = 0; i + 2 < data.Length; i += bytesPerPixel)
        {
            (data[i], data[i + 2]) = (data[i + 2], data[i]);
        }

        return data;
    }
}
