/*
 * Code-behind for a member summary page bound to a MemberVM. It shows the family-plan and
 * plan-history header links according to the view model's flags. It also reacts to "SetMember" and
 * "SetPlan" messages from other pages: a plan change shows a spinner popup, reloads data and
 * refreshes those links. While the page is visible, a PropertyChanged handler keeps the
 * family-plan link and the shell's billing state in step. Tap handlers log a Sentry breadcrumb,
 * then dial a phone, open a card, push a selection page or open a browser.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Sentry;

using WelsaVan.Core.Constants;
using WelsaVan.Core.ViewModels;
using WelsaVan.Core.Services;

using Mopups.Services;
using WelsaVan.Core.Models;
using WelsaVan.Views.Card;

namespace WelsaVan.Views;

public partial class MemberPage : BaseContentPage
{
	/// <summary>
	/// Shared by the binding context, both message handlers and every tap handler.
	/// </summary>
	readonly MemberVM memberVM;

	public MemberPage(MemberVM vM)
	{
		InitializeComponent();
		memberVM = vM;
		HeaderView.SetTitle("Member");
		HeaderView.HideBack();
		BindingContext = memberVM;
		// These flags are read once here, so the SetPlan handler repeats the same assignments
		// after its reload.
		RightViewLabel.IsVisible = memberVM.IsFamilyPlan;
		RightViewLabel.IsEnabled = memberVM.IsFamilyPlan;
		RightViewHistoryLabel.IsVisible = memberVM.HasMultiplePlans;
		RightViewHistoryLabel.IsEnabled = memberVM.HasMultiplePlans;
		if (RightViewHistoryLabel.IsVisible) HeaderView.SetGridWider();

		// A member change only calls ChangeMember, with no spinner and no reload, unlike
		// "SetPlan".
		MessagingCenter.Subscribe<ContentPage, SubMember>(this, "SetMember", (sender, member) =>
		{
			SentrySdk.AddBreadcrumb("Member Changed", null, null, null, BreadcrumbLevel.Info);
			memberVM.ChangeMember(member);
		});

		// SetCurrentMember must run before LoadData so the load uses the new member, and the
		// header flags are read only after the load finishes.
		MessagingCenter.Subscribe<ContentPage, Member>(this, "SetPlan", async (sender, member) =>
		{
			SentrySdk.AddBreadcrumb("Plan Changed", null, null, null, BreadcrumbLevel.Info);
			await MopupService.Instance.PushAsync(new SpinnerPage(), true);
			memberVM.SetCurrentMember(member);
			await memberVM.LoadData();

			RightViewLabel.IsVisible = memberVM.IsFamilyPlan;
			RightViewLabel.IsEnabled = memberVM.IsFamilyPlan;
			RightViewHistoryLabel.IsVisible = memberVM.HasMultiplePlans;
			RightViewHistoryLabel.IsEnabled = memberVM.HasMultiplePlans;
			if (RightViewHistoryLabel.IsVisible) HeaderView.SetGridWider();

			// PopAllAsync removes every popup on the stack, not only the spinner pushed above.
			if (MopupService.Instance.PopupStack.Any()) await MopupService.Instance.PopAllAsync(true);
		});
	}

	/// <summary>
	/// Matches literal property names, so renaming IsFamilyPlan or IsBillingAvailable in MemberVM
	/// would stop these updates without an error.
	/// </summary>
	private void MemberVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "IsFamilyPlan")
		{
			RightViewLabel.IsVisible = memberVM.IsFamilyPlan;
			RightViewLabel.IsEnabled = memberVM.IsFamilyPlan;
		}

		if(e.PropertyName == "IsBillingAvailable")
		{
			// The cast throws InvalidCastException if the current shell is not an AppShell.
			AppShell s = (AppShell)Shell.Current;
			s.SetBilling(memberVM.IsBillingAvailable);
		}
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();
        // Attached here and removed in OnDisappearing, so each appearance adds exactly one handler
        // instead of stacking duplicates.
        memberVM.PropertyChanged += MemberVM_PropertyChanged;
        // Data is loaded only while MemberId is empty, so returning from pushed pages does not
        // reload.
        if (string.IsNullOrEmpty(memberVM.MemberId))
		{
			await MopupService.Instance.PushAsync(new SpinnerPage(), true);
			await memberVM.LoadData();
			if (MopupService.Instance.PopupStack.Any()) await MopupService.Instance.PopAllAsync(true);
		}
	}

	protected override void OnDisappearing()
	{
		base.OnDisappearing();
		memberVM.PropertyChanged -= MemberVM_PropertyChanged;
	}

	private void CallDoctor_Tapped(object sender, EventArgs e)
	{
		CallDoctorStack.IsEnabled = false;
		SentrySdk.AddBreadcrumb("MemberPage Call Doctor Tapped", null, null, null, BreadcrumbLevel.Info);
		// When the device cannot dial or no doctor number is set, the tap does nothing visible.
		if (PhoneDialer.Default.IsSupported && !string.IsNullOrEmpty(memberVM.DoctorPhoneNumber))
		{
			PhoneDialer.Default.Open(memberVM.DoctorPhoneNumber);
		}
		CallDoctorStack.IsEnabled = true;
	}

	private async void ViewCard_Tapped(object sender, EventArgs e)
	{
		ViewCardStack.IsEnabled = false;
		SentrySdk.AddBreadcrumb("View Card Tapped", null, null, null, BreadcrumbLevel.Info);
		// If Application.Current is not an App, no card is shown.
		if (Application.Current is App app)
		{
			CardVM cardVM = new CardVM(memberVM.GetMember, memberVM.GetPlan, app.GetApiService());
			await this.Navigation.PushAsync(new CardPopup(cardVM));
		}
		ViewCardStack.IsEnabled = true;
	}

	private void CallNurse_Tapped(object sender, EventArgs e)
	{
		CallNurseStack.IsEnabled = false;
		SentrySdk.AddBreadcrumb("MemberPage Call Nurse Tapped", null, null, null, BreadcrumbLevel.Info);
		if (PhoneDialer.Default.IsSupported)
		{
			PhoneDialer.Default.Open(PhoneNumberConstants.NursePhoneNumber);
		}
		CallNurseStack.IsEnabled = true;
	}
	
	private async void SelectMember_Tapped(object sender, EventArgs e)
	{
		// The sender is cast to Label, so this handler only works when attached to a Label.
		Label b = (Label)sender;
		b.IsEnabled = false;
		SentrySdk.AddBreadcrumb("Select Member Tapped", null, null, null, BreadcrumbLevel.Info);
		await this.Navigation.PushAsync(new MemberSelectPage(new MemberSelectVM(memberVM.Members)));
		// PushAsync completes once the page is shown, so the label is enabled again while the
		// pushed page is still open.
		b.IsEnabled = true;
	}

	private async void SelectHistory_Tapped(object sender, EventArgs e)
	{
		Label b = (Label)sender;
		b.IsEnabled = false;
		SentrySdk.AddBreadcrumb("Change History Tapped", null, null, null, BreadcrumbLevel.Info);
		await this.Navigation.PushAsync(new PlanSelectView(memberVM.GetMembers));
		b.IsEnabled = true;
	}


	private async void PCP_Clicked(object sender, EventArgs e)
	{
		PCPGrid.IsEnabled = false;
		SentrySdk.AddBreadcrumb("PCP Page Navigated", null, null, null, BreadcrumbLevel.Info);
		// Without an assigned PCP, the user gets an alert that offers the website instead of the
		// provider page.
		if (!memberVM.HasPCP)
		{
			await AlertNoPCP();
		}
		else
		{
			await this.Navigation.PushAsync(new ProviderPage(memberVM.GetMember));
		}
		PCPGrid.IsEnabled = true;
	}
	
	private async void PlanDetails_Clicked(object sender, EventArgs e)
	{
        SentrySdk.AddBreadcrumb("Plan Pdf Tapped", null, null, null, BreadcrumbLevel.Info);
        // A null or empty PDF link only records the plan name in a breadcrumb and returns, with no
        // message to the user.
        if (string.IsNullOrEmpty(memberVM.GetPlanPdf()))
        {
            SentrySdk.AddBreadcrumb("Plan Pdf error, Plan Name: " + memberVM.PlanName, null, null, null, BreadcrumbLevel.Info);
            return;
        }

        await Browser.Default.OpenAsync(memberVM.GetPlanPdf());
    }

	protected async Task<bool> AlertNoPCP()
	{
		bool result = await this.DisplayAlert("You have no primary care provider assigned", "To select a primary care provider, please visit us at welsavan.example", "Visit Website", "Cancel");
		// The method returns true when "Visit Website" is chosen, after the browser has been
		// opened.
		if (result) await Browser.OpenAsync(UrlConstants.WelsaVan);
		return result;
	}

	protected async Task<bool> AlertCoronaVirus()
	{
		bool result = await this.DisplayAlert("Advisory", "SOLTAVIK is closely monitoring the Corona Virus. Please visit our site for more information.", "Visit Website", "Cancel");
		if(result) await Browser.OpenAsync(UrlConstants.CoronaVirus);
		return result;
	}
}
