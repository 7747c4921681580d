// Stand-in for the maker's unit conversion: lengths (1 inch = 0.0254 m).
namespace Eltador.UnitConversion;

public static class LengthUnitConverter
{
    private const double MetersPerInch = 0.0254;

    public static double MeterToInch(double meters) => meters / MetersPerInch;

    public static double InchToMeter(double inches) => inches * MetersPerInch;
}
