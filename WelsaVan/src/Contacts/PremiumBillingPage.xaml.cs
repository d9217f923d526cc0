/*
 * Shows premium billing details bound to its view model and, when the phone number is tapped, logs
 * a breadcrumb and opens the device dialer with that number where dialing is supported.
 */
using WelsaVan.Core.ViewModels;
using Sentry;

namespace WelsaVan.Views.Contacts;

public partial class PremiumBillingPage : BaseContentPage
{
    private readonly PremiumBillingVM _premiumBillingVM = new();

    public PremiumBillingPage()
    {
        InitializeComponent();
        Header.SetTitle("Premium Billing & Eligibility");
        BindingContext = _premiumBillingVM;
    }

    public void CallBillingPhoneNumber_Tapped(object sender, EventArgs e)
    {
        // A tap arriving while IsNavigating is set is ignored.
        if (IsNavigating)
            return;
        IsNavigating = true;

        SentrySdk.AddBreadcrumb("Premium Billing Phone Tapped");

        // Without dialer support, the tap only records the breadcrumb.
        if (PhoneDialer.Default.IsSupported)
        {
            PhoneDialer.Default.Open(_premiumBillingVM.PhoneNumber);
        }
        // Cleared after the dialer call so later taps work again.
        IsNavigating = false;
    }
}
