/*
 * First sign-up step: it shares one SignupVM with step two, shows a spinner popup while member
 * details are validated and membership verified, and advances only when both succeed. IsNavigating
 * blocks repeated taps mid-navigation.
 */
using WelsaVan.Core.ViewModels;
using Mopups.Services;

#nullable enable
using System;
using System.Linq;
namespace WelsaVan.Views.Auth.Signup;

public partial class SignupStep1Page : BaseContentPage
{
	readonly SignupVM vm;

	public SignupStep1Page(SignupVM signupVM)
	{
		vm = signupVM;
		BindingContext = vm;

		InitializeComponent();

		// Keeps the picker from offering birth dates after today.
		BirthDate.MaximumDate = DateTime.Today;
	}

	async void Next_Tapped(object sender, EventArgs e)
	{
		if (IsNavigating) { return; }
		IsNavigating = true;

		await MopupService.Instance.PushAsync(new SpinnerPage(), true);

		var isMemberDetailsValid = await vm.ValidateMemberDetails();

		if (!isMemberDetailsValid)
		{
			if (MopupService.Instance.PopupStack.Any())
			{
				await MopupService.Instance.PopAllAsync(true);
			}

			IsNavigating = false;
			return;
		}

		var isVerified = await vm.VerifyMembership();

		if (isVerified is true)
		{
			await Navigation.PushAsync(new SignupStep2Page(vm));
		}

		// Popups are cleared whether or not verification passed, so the spinner is removed on both
		// outcomes.
		if (MopupService.Instance.PopupStack.Any())
		{
			await MopupService.Instance.PopAllAsync(true);
		}

		IsNavigating = false;
	}

	void Back_Tapped(object sender, EventArgs e)
	{
		if (IsNavigating) { return; }

		IsNavigating = true;

		// Resets the shared view model's form before returning to login.
		vm.ResetForm();

		Shell.Current.GoToAsync("//LoginPage");

		IsNavigating = false;
	}
}
