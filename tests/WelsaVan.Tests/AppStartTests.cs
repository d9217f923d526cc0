/*
 * Builds the whole app with MauiProgram.CreateMauiApp, resolves it as IApplication and opens its
 * window with a null activation state. The window must show AppShell, with the sign-in route first
 * and a four-tab bar second whose billing tab stays hidden until SetBilling turns it on.
 */
namespace WelsaVan.Tests;

/// <summary>
/// The app as MauiProgram joins it: the container builds App, whose window opens on AppShell.
/// </summary>
public class AppStartTests
{
    [Fact]
    public void App_opens_its_window_on_the_shell_with_sign_in_and_the_tabs()
    {
        var mauiApp = MauiProgram.CreateMauiApp();
        var app = Assert.IsType<App>(mauiApp.Services.GetRequiredService<IApplication>());

        var window = ((IApplication)app).CreateWindow(null!);

        var shell = Assert.IsType<AppShell>(((Window)window).Page);
        Assert.Equal("LoginPage", shell.Items[0].Items[0].Items[0].Route);
        Assert.Equal("MainTabBar", shell.Items[1].Route);
        var tabs = shell.Items[1].Items;
        Assert.Equal(["Member", "Contacts", "Billing", "Settings"], tabs.Select(tab => tab.Route));
        Assert.False(tabs[2].IsVisible);
        shell.SetBilling(true);
        Assert.True(tabs[2].IsVisible);
        // Both colour keys must be present in the application resources right after construction.
        Assert.True(app.Resources.TryGetValue("IonIconsPrimary", out _));
        Assert.True(app.Resources.TryGetValue("Orange", out _));
    }
}
