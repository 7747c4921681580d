// Stand-in for the SketchUp host: a material of a model: color, opacity and an optional texture. Changes are undoable and send
// OnMaterialChange (OnMaterialUndoRedo while undone or redone).
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public class HostMaterial : HostEntity, IMaterial
{
    private dvec3 _color = new(1, 1, 1);
    private double _alpha = 1;

    public HostMaterial(HostModel model, string name) : base(model) => Name = name;

    IModel? IMaterial.Model => Model;

    public string Name { get; }

    /// <summary>The name without SketchUp's brackets of built-in materials ("[Brick]" shows as "Brick").</summary>
    public string DisplayName => Name.Trim('[', ']');

    public MaterialType MaterialType => Texture is null ? MaterialType.Solid : MaterialType.Textured;

    public dvec3 Color
    {
        get => _color;
        set => Change(_color, value, v => _color = v);
    }

    public double Alpha
    {
        get => _alpha;
        set => Change(_alpha, value, v => _alpha = v);
    }

    public HostTexture? Texture { get; private set; }

    ITexture? IMaterial.Texture => Texture;

    public void SetTexture(string fileName, int width, int height, int bitsPerPixel, byte[] data)
    {
        var bytes = bitsPerPixel / 8;
        if (bytes is not (3 or 4) || data.Length != width * height * bytes)
            throw new ArgumentException($"Expected {width}x{height} pixels of 24 or 32 bits", nameof(data));
        var rgba = new byte[width * height * 4];
        for (var i = 0; i < width * height; i++)
        {
            rgba[i * 4] = data[i * bytes + 2];
            rgba[i * 4 + 1] = data[i * bytes + 1];
            rgba[i * 4 + 2] = data[i * bytes];
            rgba[i * 4 + 3] = bytes == 4 ? data[i * bytes + 3] : (byte)255;
        }

        var size = Texture is { } old ? (old.Width, old.Height) : (100.0, 100.0);
        Change(Texture, new HostTexture(this, fileName, width, height, rgba, size.Item1, size.Item2), v => Texture = v);
    }

    public void ClearTexture() => Change(Texture, null, v => Texture = v);

    internal void Load(dvec3 color, double alpha, HostTexture? texture) => (_color, _alpha, Texture) = (color, alpha, texture);

    /// <summary>OnChangeEntity, then OnMaterialChange, or OnMaterialUndoRedo while an undo or redo replays the change.</summary>
    internal override void NotifyModified()
    {
        base.NotifyModified();
        Model.HostMaterials.NotifyChanged(this);
    }

    /// <summary>Sets a value as one undoable change that sends the change callbacks both ways.</summary>
    internal void Change<T>(T oldValue, T newValue, Action<T> set) =>
        Model.Change(() => { set(newValue); NotifyModified(); }, () => { set(oldValue); NotifyModified(); });
}
