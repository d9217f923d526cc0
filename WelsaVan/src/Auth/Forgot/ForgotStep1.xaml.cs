/*
 * First step of a password-reset flow: it validates the email form, shows a spinner popup while
 * the view model sends the email, and moves to ForgotStep2 only when sending succeeds. Both
 * handlers check IsNavigating first so that repeated taps are ignored while one is still running.
 */
using WelsaVan.Core.ViewModels;
using Mopups.Services;
using System.Linq;

namespace WelsaVan.Views.Auth.Forgot
{
    public partial class ForgotStep1 : BaseContentPage
    {
        ForgotPasswordVM passwordVM;

        public ForgotStep1(ForgotPasswordVM forgotPasswordVM)
        {
            InitializeComponent();
            // This view model instance is later passed to ForgotStep2, so what is entered here
            // carries into the next step.
            passwordVM = forgotPasswordVM;
            BindingContext = passwordVM;
        }

        private async void Next_Tapped(object sender, EventArgs e)
        {
            if (IsNavigating)
            {
                return;
            }
            IsNavigating = true;

            if (passwordVM.ValidateEmailForm())
            {
                await MopupService.Instance.PushAsync(new SpinnerPage()); // <--- Spinner Modal ---

                if (await passwordVM.SendEmail())
                {
                    // The spinner is cleared before ForgotStep2 is pushed.
                    if (MopupService.Instance.PopupStack.Any()) // hides the spinner modal
                    { 
                        await MopupService.Instance.PopAllAsync();
                    }
                    await Navigation.PushAsync(new ForgotStep2(passwordVM));
                }
                else
                {
                    // On failure the spinner is removed and the user stays on this page.
                    if (MopupService.Instance.PopupStack.Any()) // hides the spinner modal
                    { 
                        await MopupService.Instance.PopAllAsync();
                    }
                }
            }
            IsNavigating = false;
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            if (IsNavigating)
            {
                return;
            }
            IsNavigating = true;
            passwordVM.ResetForm();

            // A stack of one means this page is the root with nothing to pop, so the shell route
            // to LoginPage is used instead.
            if (Navigation.NavigationStack.Count == 1)
            {
                Shell.Current.GoToAsync($"//{nameof(LoginPage)}");
            }
            else
            {
                Navigation.PopAsync();
            }
            IsNavigating = false;
        }
    }
}
