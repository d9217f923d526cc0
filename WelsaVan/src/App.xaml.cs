/*
 * Builds the first window around the AppShell taken from the service container. It also hands out
 * the shared API and key-store singletons to code that holds only the App.
 */
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.KeyStore;

namespace WelsaVan;

public partial class App : Application
{
    private readonly IServiceProvider _services;

    public App(IServiceProvider services)
    {
        InitializeComponent();
        _services = services;
    }

    protected override Window CreateWindow(IActivationState? activationState) =>
        new(_services.GetRequiredService<AppShell>());

    /// <summary>
    /// The one API client, holding the signed-in member's token.
    /// </summary>
    public IApi GetApiService() => _services.GetRequiredService<IApi>();

    public IKeyStore GetKeyStoreService() => _services.GetRequiredService<IKeyStore>();
}
