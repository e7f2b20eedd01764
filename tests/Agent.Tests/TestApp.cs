using Agent;
using Agent.ViewModels;
using Agent.Views;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;

[assembly: AvaloniaTestApplication(typeof(Agent.Tests.TestApp))]

namespace Agent.Tests;

/// <summary>The real App on the headless platform, drawing with Skia so screenshots have pixels.</summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>()
            .UseSkia()
            .WithInterFont()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });

    /// <summary>Clicks a button as a user would, then lets posted work and layout run.</summary>
    public static void Click(Button button)
    {
        button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Settle();
    }

    /// <summary>Runs posted work, then a frame, so layout and templates are up to date.</summary>
    public static void Settle()
    {
        Dispatcher.UIThread.RunJobs();
        AvaloniaHeadlessPlatform.ForceRenderTimerTick();
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>Types into the named box and presses Enter, as a user adds a project or a task.</summary>
    public static void TypeAndEnter(Window window, string boxName, string text)
    {
        Named<TextBox>(window, boxName).Focus();
        window.KeyTextInput(text);
        window.KeyPress(Key.Enter, RawInputModifiers.None, PhysicalKey.Enter, null);
        Settle();
    }

    public static T Named<T>(Control root, string name) where T : Control => root.FindControl<T>(name)!;

    public static IEnumerable<Button> Buttons(Visual root) => root.GetVisualDescendants().OfType<Button>();
}

/// <summary>A shown main screen over its own view model, as the app starts it.</summary>
public abstract class MainScreenTest
{
    protected readonly MainWindowViewModel ViewModel = new();
    protected readonly MainWindow Main;

    protected MainScreenTest()
    {
        Main = new MainWindow(ViewModel);
        Main.Show();
    }

    protected T Open<T>(string buttonName) where T : Window
    {
        TestApp.Click(TestApp.Named<Button>(Main, buttonName));
        return Main.OwnedWindows.OfType<T>().Single();
    }
}
