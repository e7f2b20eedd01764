/*
 * Makes the agent start at Windows sign-in by writing its executable path with --startup into the
 * current user's Run key. EnsureRegistered limits this to production on Windows and logs any
 * failure.
 */
using System;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace Agent.Services;

public static class WindowsStartupRegistration
{
    private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
    private const string ValueName = "RemoteOfficeHubAgent";

    public static void EnsureRegistered()
    {
        if (!OperatingSystem.IsWindows() || !AgentAppInfo.IsProductionEnvironment)
            return;

        try
        {
            Register();
        }
        catch (Exception ex)
        {
            AgentLog.Error("Could not register the agent to start at Windows sign-in.", ex);
        }
    }

    [SupportedOSPlatform("windows")]
    private static void Register()
    {
        var executablePath = Environment.ProcessPath;
        // When the app runs through the dotnet host, ProcessPath names dotnet itself, so
        // registering it would not start this agent.
        if (string.IsNullOrWhiteSpace(executablePath) ||
            !System.IO.File.Exists(executablePath) ||
            string.Equals(System.IO.Path.GetFileNameWithoutExtension(executablePath), "dotnet", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        var command = $"\"{executablePath}\" --startup";
        using var key = Registry.CurrentUser.CreateSubKey(RunKeyPath, true);
        // The comparison ignores case, so a stored "c:\agent.exe" matching "C:\Agent.exe" is not
        // rewritten or logged again on every start.
        if (!string.Equals(key.GetValue(ValueName) as string, command, StringComparison.OrdinalIgnoreCase))
        {
            key.SetValue(ValueName, command, RegistryValueKind.String);
            AgentLog.Info("Registered the agent to start at Windows sign-in.");
        }
    }
}
