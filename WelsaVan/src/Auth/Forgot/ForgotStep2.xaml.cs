/*
 * Runs the second step of a password-change flow, bound to a ForgotPasswordVM that is passed in
 * and then handed on to ForgotStep3. Next validates the form, shows a spinner popup while the view
 * model changes the password, and moves on only on success. Three tap handlers switch masking on
 * the old, new and confirm entries. Back clears the form and leaves. An IsNavigating flag stops
 * repeated taps from starting a second navigation.
 */
using System.CodeDom.Compiler;
using WelsaVan.Core.CharMaps;
using WelsaVan.Core.ViewModels;
using Mopups.Services;

namespace WelsaVan.Views.Auth.Forgot;

public partial class ForgotStep2 : BaseContentPage
{
    private ForgotPasswordVM passwordVM;

    public ForgotStep2(ForgotPasswordVM forgotPasswordVM)
    {
        InitializeComponent();
        // The same instance goes to ForgotStep3, so the form state carries on into the next step.
        passwordVM = forgotPasswordVM;
        BindingContext = passwordVM;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // This runs on every appearance, not only the first.
        passwordVM.SetIsChangePassword();
    }

    async void Next_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;
        if (passwordVM.ValidatePasswordForm())
        {
            // The spinner stays up while ChangePassword is awaited, and both outcomes pop it.
            await MopupService.Instance.PushAsync(new SpinnerPage());
            if (await passwordVM.ChangePassword())
            {
                if (MopupService.Instance.PopupStack.Any())
                    await MopupService.Instance.PopAllAsync();
                await Navigation.PushAsync(new ForgotStep3(passwordVM));
            }
            else
            {
                if (MopupService.Instance.PopupStack.Any())
                    await MopupService.Instance.PopAllAsync();
            }
        }
        // The flag is cleared on the success, failure and invalid-form paths, so the user can tap
        // Next again.
        IsNavigating = false;
    }

    void ToggleOldPassword_Tapped(object sender, EventArgs e)
    {
        // The icon shows an eye while the text is masked and an eye-off while it is visible. The
        // two handlers below follow the same pattern.
        oldPassword.IsPassword = !oldPassword.IsPassword;
        if (oldPassword.IsPassword)
            PasswordOldToggle.Text = IonIconsMap.IosEye;
        else
            PasswordOldToggle.Text = IonIconsMap.IosEyeOff;
    }

    void ToggleNew1Password_Tapped(object sender, EventArgs e)
    {
        NewPasswordEntry.IsPassword = !NewPasswordEntry.IsPassword;
        if (NewPasswordEntry.IsPassword)
            PasswordNew1Toggle.Text = IonIconsMap.IosEye;
        else
            PasswordNew1Toggle.Text = IonIconsMap.IosEyeOff;
    }

    void ToggleNew2Password_Tapped(object sender, EventArgs e)
    {
        ConfirmNewPasswordEntry.IsPassword = !ConfirmNewPasswordEntry.IsPassword;
        if (ConfirmNewPasswordEntry.IsPassword)
            PasswordNew2Toggle.Text = IonIconsMap.IosEye;
        else
            PasswordNew2Toggle.Text = IonIconsMap.IosEyeOff;
    }

    async void Back_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;
        passwordVM.ResetForm();
        // If this page is the only one on its stack, there is nothing to pop, so it goes to the
        // Settings tab by its Shell route instead.
        if (Navigation.NavigationStack.Count == 1)
            await Shell.Current.GoToAsync($"//MainTabBar/Settings");
        else
            await Navigation.PopAsync();
        IsNavigating = false;
    }
}
