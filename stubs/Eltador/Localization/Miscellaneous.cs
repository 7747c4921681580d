// Stand-in for the maker's localized texts: miscellaneous texts (English).
namespace Eltador.Localization;

public static class Miscellaneous
{
    public static string Untitled_Name => "Untitled";
}
