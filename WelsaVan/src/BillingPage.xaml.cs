/*
 * Appearing pushes a spinner popup, awaits LoadBilling, then removes only SpinnerPage popups, so
 * other popups stay. Both buttons share the IsNavigating guard, so a second tap during an await is
 * ignored.
 */
using Mopups.Services;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Views;

/// <summary>
/// The Billing tab: the subscriber's invoice, balance and payments, loaded each time the tab
/// shows; Pay Now and the latest statement open the links the service returns.
/// </summary>
public partial class BillingPage : BaseContentPage
{
    private readonly BillingVM _billingVM;

    public BillingPage(BillingVM billingVM)
    {
        InitializeComponent();
        Header.SetTitle("Billing");
        Header.HideBack();
        _billingVM = billingVM;
        BindingContext = _billingVM;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await MopupService.Instance.PushAsync(new SpinnerPage(), true);
        await _billingVM.LoadBilling();
        foreach (var spinner in MopupService.Instance.PopupStack.OfType<SpinnerPage>())
            await MopupService.Instance.RemovePageAsync(spinner);
    }

    async void PayNow_Clicked(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;
        // The pattern rejects null as well as zero or negative amounts; e.g. 0 shows the prompt
        // instead of requesting a payment link.
        if (_billingVM.PaymentAmount is decimal amount && amount > 0)
            await OpenLink(await _billingVM.GetPayNowSSOUrl(amount));
        else
            DisplayError("Pay Now", "Please enter the amount to pay.", "OK");
        IsNavigating = false;
    }

    async void Statement_Clicked(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;
        await OpenLink(await _billingVM.GetLastInvoiceSSOUrl());
        IsNavigating = false;
    }

    /// <summary>
    /// A null or empty URL opens nothing; otherwise the system's preferred in-app browser shows it.
    /// </summary>
    static async Task OpenLink(string url)
    {
        if (!string.IsNullOrEmpty(url))
            await Browser.Default.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
    }
}
