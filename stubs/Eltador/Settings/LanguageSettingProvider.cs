// Stand-in for the maker's settings library: the plugin's language follows the current UI culture.
using System.Globalization;

namespace Eltador.Settings;

public class LanguageSettingProvider : ILanguageSettingProvider
{
    public string GetPluginLanguage()
    {
        var culture = CultureInfo.CurrentUICulture;
        return culture.Equals(CultureInfo.InvariantCulture) ? "en" : culture.TwoLetterISOLanguageName;
    }
}
