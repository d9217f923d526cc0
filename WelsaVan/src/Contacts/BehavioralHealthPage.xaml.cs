/*
 * Shows a behavioral health contact screen whose bindings read from one view model, and on a phone
 * tap logs a Sentry breadcrumb and opens the dialer with that model's number.
 */
using Sentry;
using WelsaVan.Core.ViewModels;
using Microsoft.Maui.ApplicationModel.Communication;
using WelsaVan.Views.Contacts;
using WelsaVan.Core;

namespace WelsaVan.Views.Contacts;

public partial class BehavioralHealthPage : BaseContentPage
{
    BehavioralHealthVM _behavioralHealthVM = new BehavioralHealthVM();  
    public BehavioralHealthPage()
    {
        InitializeComponent();
        Header.SetTitle("Behavioral Health");
        BindingContext = _behavioralHealthVM;
    }

    public void BehavioralHealthPhone_Tapped(object sender, EventArgs e)
    {
        // The IsNavigating flag ignores repeated taps until this handler resets it at the end.
        if (IsNavigating) return;
        IsNavigating = true;

        SentrySdk.AddBreadcrumb($"Behavioral Phone Tapped", level: BreadcrumbLevel.Info);
        // On devices without a dialer, the tap only records the breadcrumb.
        if (PhoneDialer.Default.IsSupported)
            PhoneDialer.Default.Open(_behavioralHealthVM.PhoneNumber);
        IsNavigating = false;
    }
}
