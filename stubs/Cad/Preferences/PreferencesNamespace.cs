// Stand-in for the renderer's CAD interface library: placeholder so that namespace Eltador.Cad.Preferences exists (files import it).
namespace Eltador.Cad.Preferences;

internal static class PreferencesNamespace;
