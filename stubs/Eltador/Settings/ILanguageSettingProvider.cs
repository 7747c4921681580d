// Stand-in for the maker's settings library: the language the plugin's texts are shown in.
namespace Eltador.Settings;

public interface ILanguageSettingProvider
{
    /// <summary>A two-letter language code, e.g. "en".</summary>
    string GetPluginLanguage();
}
