// Stand-in for the renderer's CAD interface library: the small preview of a material that the renderer's lists show.
using GlmSharp;

namespace Eltador.Cad.Materials;

public record MaterialPreview(dvec3 Color, BitmapTextureSource? Texture);
