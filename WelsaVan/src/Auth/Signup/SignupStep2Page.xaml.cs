using Mopups.Services;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Views.Auth.Signup;

/// <summary>
/// The rest of sign-up on one page, a step at a time: the e-mail twice (a code is sent to it),
/// the code, then the password twice; the account is then created and the form cleared.
/// </summary>
public partial class SignupStep2Page : BaseContentPage
{
    readonly SignupVM vm;

    public SignupStep2Page(SignupVM signupVM)
    {
        vm = signupVM;
        BindingContext = vm;

        InitializeComponent();
    }

    async void Next_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) { return; }
        IsNavigating = true;

        if (EmailStep.IsVisible)
        {
            if (vm.ValidateEmail() && await Run(vm.RequestEmailVerificationCode(), "We could not send a code to that e-mail address."))
            {
                EmailStep.IsVisible = false;
                CodeStep.IsVisible = true;
            }
        }
        else if (CodeStep.IsVisible)
        {
            if (vm.ValidateCode() && await Run(vm.ValidateEmailVerificationCode(), "The confirmation code is not correct."))
            {
                CodeStep.IsVisible = false;
                PasswordStep.IsVisible = true;
            }
        }
        else if (vm.ValidatePassword() && await Run(vm.CompleteAccountCreation(), null))
        {
            vm.ResetForm();
            await Shell.Current.GoToAsync("//LoginPage");
            DisplayError("Account Created", "Your account has been created. Please sign in.", "OK");
        }

        IsNavigating = false;
    }

    /// <summary>
    /// Awaits a step under the spinner; a failed step shows its error when one is given (account
    /// creation shows its own).
    /// </summary>
    async Task<bool> Run(Task<bool> step, string? error)
    {
        await MopupService.Instance.PushAsync(new SpinnerPage(), true);
        var result = await step;
        if (MopupService.Instance.PopupStack.Any())
        {
            await MopupService.Instance.PopAllAsync(true);
        }
        if (!result && error is not null)
        {
            DisplayError("Error", error, "OK");
        }
        return result;
    }

    void Back_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) { return; }
        IsNavigating = true;
        vm.ResetForm();
        Shell.Current.GoToAsync("//LoginPage");
        IsNavigating = false;
    }
}
