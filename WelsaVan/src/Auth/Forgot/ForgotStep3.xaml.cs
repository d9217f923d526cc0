using WelsaVan.Core.ViewModels;

namespace WelsaVan.Views.Auth.Forgot;

/// <summary>
/// The last step: the password is changed. Done goes back to where the flow began, Settings when
/// signed in (clearing the stored fingerprint credentials) or the sign-in page when not.
/// </summary>
public partial class ForgotStep3 : BaseContentPage
{
    private readonly ForgotPasswordVM passwordVM;

    public ForgotStep3(ForgotPasswordVM forgotPasswordVM)
    {
        InitializeComponent();
        passwordVM = forgotPasswordVM;
    }

    async void Done_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;
        if (passwordVM.IsNotReset) passwordVM.ClearCreds();
        passwordVM.ResetForm();
        await Navigation.PopToRootAsync();
        IsNavigating = false;
    }
}
