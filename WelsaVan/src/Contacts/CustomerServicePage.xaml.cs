/*
 * Shows a customer service page that builds its view model from a constructor flag, binds it, and
 * handles taps on the address, phone and TTD/TTY entries. Each handler checks and sets the
 * inherited IsNavigating flag to ignore repeated taps while one is being handled. It then records
 * a Sentry breadcrumb and hands off to the platform, either a maps link through Launcher or the
 * phone dialer.
 */
using WelsaVan.Core.ViewModels;
using Sentry;

namespace WelsaVan.Views.Contacts;

public partial class CustomerServicePage : BaseContentPage
{
    private readonly CustomerServiceVM _customerServiceVM;
    public CustomerServicePage(bool isSytanex)
    {
        _customerServiceVM = new CustomerServiceVM(isSytanex);
        InitializeComponent();
        Header.SetTitle("Customer Service");
        BindingContext = _customerServiceVM;
    }

    public async void AddressMap_Clicked(object sender, EventArgs e)
    {
        if (IsNavigating)
            return;

        IsNavigating = true;
        
        SentrySdk.AddBreadcrumb("CS Page Map Tapped");
        
        try
        {
            // Only iOS and Android get a link, as an Apple Maps query or a geo URI; on other
            // platforms the tap only logs the breadcrumb.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                await Launcher.OpenAsync("https://maps.apple.com/?q=" + _customerServiceVM.AddressMapNavigationFormatted);
            }
            else if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Launcher.OpenAsync("geo:0,0?q=" + _customerServiceVM.AddressMapNavigationFormatted);
            }
        }
        catch { }
        
        // A launcher failure (no app for the link) is swallowed so the flag is always reset.
        IsNavigating = false;

    }

    public void CustomerServicePhone_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating)
            return;

        IsNavigating = true;
        
        SentrySdk.AddBreadcrumb("CS Page Phone Tapped");
        
        // When the device has no dialer, the tap does nothing beyond the breadcrumb.
        if (PhoneDialer.Default.IsSupported)
            PhoneDialer.Default.Open(_customerServiceVM.PhoneNumber!);
        
        IsNavigating = false;
    }

    public void CustomerServiceTTDTTY_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating)
            return;

        IsNavigating = true;
        
        SentrySdk.AddBreadcrumb("CS Page TTDTTY Tapped");
        
        if (PhoneDialer.Default.IsSupported)
            PhoneDialer.Default.Open(_customerServiceVM.TTDTTY!);
        
        IsNavigating = false;
    }
}
