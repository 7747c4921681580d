// Stand-in for the maker's localization library: selects the language of the texts.
using System.Globalization;

namespace Eltador.Localization;

public static class LanguageManager
{
    /// <summary>Sets the UI culture of all threads to <paramref name="language"/> (the stand-in texts are English only).</summary>
    public static void SetLanguage(string language)
    {
        var culture = CultureInfo.GetCultureInfo(language);
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        CultureInfo.CurrentUICulture = culture;
    }
}
