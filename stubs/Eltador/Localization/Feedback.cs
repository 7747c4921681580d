// Stand-in for the maker's localized texts: feedback and error reports (English).
namespace Eltador.Localization;

public static class Feedback
{
    public static string Feedback_Title => "Feedback";
    public static string ErrorReport_Defaults_Body => "The renderer stopped unexpectedly. Please restart {0} and send an error report if it happens again.";
    public static string StartupError_Feedback_Title => "The renderer could not be started.";
}
