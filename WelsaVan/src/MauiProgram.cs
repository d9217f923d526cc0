/*
 * Registers the services, view models and pages with the MAUI container and builds the app.
 * Lifetimes carry the design. The HttpClient, API, auth, key store, member service, member home
 * and AppShell are singletons that keep their state for the whole session. Transient view models
 * and pages start fresh on each resolve.
 */
using Plugin.Fingerprint;
using WelsaVan.Core.Helpers;
using WelsaVan.Core.Helpers.Alerts;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.Auth;
using WelsaVan.Core.Services.KeyStore;
using WelsaVan.Core.Services.MemberService;
using WelsaVan.Core.ViewModels;
using WelsaVan.Views;
using WelsaVan.Views.Auth;
using WelsaVan.Views.Auth.Forgot;
using WelsaVan.Views.Auth.Signup;
using WelsaVan.Views.Contacts;
using WelsaVan.Views.Legal;
using WelsaVan.Views.Settings;

namespace WelsaVan;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        // Services: one HttpClient shared by Auth and Api, one member service for the session.
        builder.Services.AddSingleton<HttpClient>();
        // SingletonHttpClient is constructed with the HttpClient registered just above, so
        // GetClient returns the same instance every other consumer of HttpClient receives.
        builder.Services.AddSingleton<ISingletonHttpClient, SingletonHttpClient>();
        builder.Services.AddSingleton<IApi, Api>();
        builder.Services.AddSingleton<IAuth, Auth>();
        // Preferences.Default is exposed as IPreferences so it can be injected like the other
        // services.
        builder.Services.AddSingleton<IPreferences>(_ => Preferences.Default);
        builder.Services.AddSingleton<IKeyStore, KeyStore>();
        builder.Services.AddSingleton<IMemberService, MemberService>();
        // Registered through a factory, so the plugin's CrossFingerprint.Current instance is the
        // one injected.
        builder.Services.AddSingleton(_ => CrossFingerprint.Current);
        builder.Services.AddSingleton<ShellAlertService>();
        builder.Services.AddSingleton<ApplicationAlertService>();
        builder.Services.AddSingleton<IAlertServiceFactory, AlertServiceFactory>();

        // View models: the member home is shared with the contacts page.
        builder.Services.AddSingleton<MemberVM>();
        // Transient, so each resolve gives a new instance. LoginPage relies on this to pick up the
        // stored preferences every time it appears.
        builder.Services.AddTransient<LoginVM>();
        builder.Services.AddTransient<ForgotPasswordVM>();
        builder.Services.AddTransient<SignupVM>();
        builder.Services.AddTransient<ContactsVM>();
        builder.Services.AddTransient<BillingVM>();
        builder.Services.AddTransient<PrivacyPreferencesVM>();
        builder.Services.AddTransient<AdviceNurseVM>();
        builder.Services.AddTransient<BehavioralHealthVM>();
        builder.Services.AddTransient<CustomerServiceVM>();
        builder.Services.AddTransient<TravelAssistanceVM>();
        builder.Services.AddTransient<PremiumBillingVM>();

        // Pages
        builder.Services.AddSingleton<AppShell>();
        builder.Services.AddTransient<LoginPage>();
        builder.Services.AddTransient<MemberPage>();
        builder.Services.AddTransient<ContactsPage>();
        builder.Services.AddTransient<BillingPage>();
        builder.Services.AddTransient<SettingsPage>();
        builder.Services.AddTransient<ForgotStep1>();
        builder.Services.AddTransient<ForgotStep2>();
        builder.Services.AddTransient<SignupStep1Page>();
        builder.Services.AddTransient<LegalAcceptPage>();
        builder.Services.AddTransient<LegalAndPrivacyPage>();
        builder.Services.AddTransient<EULAPage>();
        builder.Services.AddTransient<PrivacyPage>();
        builder.Services.AddTransient<AdviceNursePage>();
        builder.Services.AddTransient<BehavioralHealthPage>();
        builder.Services.AddTransient<TravelAssistancePage>();
        builder.Services.AddTransient<PremiumBillingPage>();

        // Building freezes the registrations; App later resolves AppShell from the finished
        // provider when it creates its window.
        return builder.Build();
    }
}
