/*
 * Checks that IsProductionEnvironment reads AGENT_ENVIRONMENT at each call, and that startup
 * registration runs here without failing.
 */
using Agent.Services;

namespace Agent.Tests;

public class StartupTests
{
    [Fact]
    public void Production_is_the_default_and_another_named_environment_is_not()
    {
        var before = Environment.GetEnvironmentVariable("AGENT_ENVIRONMENT");
        // The variable belongs to the whole process, so the finally puts back its earlier value
        // for other tests.
        try
        {
            Environment.SetEnvironmentVariable("AGENT_ENVIRONMENT", null);
            Assert.True(AgentAppInfo.IsProductionEnvironment);
            // Spaces and case do not matter, as the getter trims and compares ignoring case.
            Environment.SetEnvironmentVariable("AGENT_ENVIRONMENT", " production ");
            Assert.True(AgentAppInfo.IsProductionEnvironment);
            Environment.SetEnvironmentVariable("AGENT_ENVIRONMENT", "Staging");
            Assert.False(AgentAppInfo.IsProductionEnvironment);

            // Off Windows it returns at once, whatever the environment.
            WindowsStartupRegistration.EnsureRegistered();
        }
        finally
        {
            Environment.SetEnvironmentVariable("AGENT_ENVIRONMENT", before);
        }
    }
}
