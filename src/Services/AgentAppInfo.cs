using Avalonia;
using Avalonia.Styling;

namespace Agent.Services;

/// <summary>Facts about the running agent that windows and services share.</summary>
public static class AgentAppInfo
{
    /// <summary>
    /// The style class each window adds, "light" or "dark" after the theme the app actually uses,
    /// so a style can tell the two apart even when the theme follows the system.
    /// </summary>
    public static string UiModeClass =>
        Application.Current?.ActualThemeVariant == ThemeVariant.Dark ? "dark" : "light";

    /// <summary>
    /// True unless AGENT_ENVIRONMENT names another environment than Production; an unset variable
    /// means a user's installed copy, which is production.
    /// </summary>
    public static bool IsProductionEnvironment
    {
        get
        {
            var environment = Environment.GetEnvironmentVariable("AGENT_ENVIRONMENT");
            return string.IsNullOrWhiteSpace(environment)
                || string.Equals(environment.Trim(), "Production", StringComparison.OrdinalIgnoreCase);
        }
    }
}
