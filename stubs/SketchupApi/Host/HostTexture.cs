// Stand-in for the SketchUp host: a material's texture: RGBA pixels (rows top-down as in the model file) and its size in inches.
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostTexture : HostEntity, ITexture
{
    private readonly HostMaterial _material;
    private double _width, _height;

    public HostTexture(HostMaterial material, string fileName, int imageWidth, int imageHeight, byte[] rgba, double width, double height)
        : base(material.Model)
    {
        if (rgba.Length != imageWidth * imageHeight * 4)
            throw new ArgumentException($"Expected {imageWidth * imageHeight * 4} bytes of RGBA pixels, got {rgba.Length}", nameof(rgba));
        _material = material;
        FileName = fileName;
        ImageWidth = imageWidth;
        ImageHeight = imageHeight;
        Rgba = rgba;
        (_width, _height) = (width, height);
    }

    public override IEntity? Parent => _material;

    public string FileName { get; }

    /// <summary>Size in pixels.</summary>
    public int ImageWidth { get; }

    public int ImageHeight { get; }

    public byte[] Rgba { get; }

    /// <summary>Inches one repeat covers; setting it changes the material (undoable).</summary>
    public double Width
    {
        get => _width;
        set => _material.Change(_width, value, v => _width = v);
    }

    public double Height
    {
        get => _height;
        set => _material.Change(_height, value, v => _height = v);
    }

    public IImageRep ImageRep(bool colorize) => new HostImageRep(this);
}
