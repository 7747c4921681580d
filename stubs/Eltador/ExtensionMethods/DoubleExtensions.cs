// Stand-in for the maker's extension methods: numbers.
namespace Eltador.ExtensionMethods;

public static class DoubleExtensions
{
    public static double Clamp(this double value, double min, double max) => Math.Clamp(value, min, max);
}
