// Stand-in for the maker's localized texts: view management (English).
namespace Eltador.Localization;

public static class ViewManagement
{
    public static string InvalidName_NameToLongError_Body => "The name is too long. It may have at most {0} characters.";
}
