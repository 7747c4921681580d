// Stand-in for the renderer's remote link: where the stand-in renderer prints what it receives.
using System.Globalization;
using GlmSharp;

namespace Eltador.Cad.Remote;

internal static class RendererConsole
{
    public static void Print(string line) => Console.Out.WriteLine($"[renderer] {line}");

    public static string Format(dvec3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", v.x, v.y, v.z);

    public static string Format(double value) => value.ToString("0.###", CultureInfo.InvariantCulture);
}
