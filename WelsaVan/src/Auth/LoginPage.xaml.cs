using Mopups.Services;
using WelsaVan.Core.ViewModels;
using WelsaVan.Views.Auth.Forgot;
using WelsaVan.Views.Auth.Signup;
using WelsaVan.Views.Legal;

namespace WelsaVan.Views.Auth;

/// <summary>
/// Sign-in with e-mail and password or with a fingerprint. Each time the page is shown it binds a
/// new LoginVM, so the remembered e-mail and fingerprint choice follow the stored preferences.
/// </summary>
public partial class LoginPage : BaseContentPage
{
    private readonly IServiceProvider _services;
    private LoginVM loginVM;

    public LoginPage(IServiceProvider services)
    {
        InitializeComponent();
        _services = services;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (loginVM is not null) loginVM.ErrorEvent -= DisplayError;
        loginVM = _services.GetRequiredService<LoginVM>();
        loginVM.ErrorEvent += DisplayError;
        BindingContext = loginVM;
        UseBioSwitch.IsToggled = loginVM.UseBio;
    }

    async void SignIn_Clicked(object sender, EventArgs e)
    {
        if (IsNavigating || !loginVM.IsValid()) return;
        IsNavigating = true;
        await DisplaySpinner();
        await SignedIn(await loginVM.Login());
        IsNavigating = false;
    }

    async void SignInWithBio_Clicked(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;
        await DisplaySpinner();
        await SignedIn(await loginVM.LoginWithBio());
        IsNavigating = false;
    }

    /// <summary>
    /// On success opens the Member tab, with the legal pages over it until they are accepted.
    /// A failed sign-in has already shown its error.
    /// </summary>
    async Task SignedIn(bool success)
    {
        foreach (var spinner in MopupService.Instance.PopupStack.OfType<SpinnerPage>())
            await MopupService.Instance.RemovePageAsync(spinner);
        if (!success) return;

        await Shell.Current.GoToAsync("//MainTabBar/Member");
        if (!loginVM.GetKeystorePreference("legal", false))
            await Shell.Current.Navigation.PushAsync(new LegalAcceptPage());
    }

    /// <summary>
    /// Enabling asks for the finger first; the choice is stored as "useBio".
    /// </summary>
    async void UseBio_Toggled(object sender, ToggledEventArgs e)
    {
        if (e.Value == loginVM.UseBio) return;
        if (e.Value && !await loginVM.CheckFingerprint())
        {
            UseBioSwitch.IsToggled = false;
            return;
        }
        loginVM.UseBio = e.Value;
        loginVM.SetKeystorePreference("useBio", e.Value);
    }

    async void ForgotPassword_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;
        await Navigation.PushAsync(new ForgotStep1(_services.GetRequiredService<ForgotPasswordVM>()));
        IsNavigating = false;
    }

    async void SignUp_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;
        await Navigation.PushAsync(new SignupStep1Page(_services.GetRequiredService<SignupVM>()));
        IsNavigating = false;
    }

    async void Legal_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;
        await Navigation.PushAsync(new LegalAndPrivacyPage());
        IsNavigating = false;
    }
}
