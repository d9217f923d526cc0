/*
 * Shows a member's provider details through a view model built from that member. Each time the
 * page appears, it warns that the listed location may not be the only one. Taps let the user phone
 * the primary care provider or open the office address in the platform's maps app, and both
 * handlers share the IsNavigating flag to ignore taps while one is being handled.
 */
using WelsaVan.Core.Models;
using WelsaVan.Core.ViewModels;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;

namespace WelsaVan.Views;

public partial class ProviderPage : BaseContentPage
{
    readonly ProviderVM _providerVM;
    readonly SubMember _member;
    public ProviderPage(SubMember member)
    {
        InitializeComponent();
        Header.SetTitle("Provider");
        _member = member;
        // The view model and the call handler both read from this same member.
        _providerVM = new ProviderVM(_member);
        BindingContext = _providerVM;
    }

    [ExcludeFromCodeCoverage]
    protected override void OnAppearing()
    {
        base.OnAppearing();
        DisplayError("Please Note", "Some providers work at multiple locations but the app may only show one. To make sure you have the right spot, please confirm the location with your provider's office when booking your appointment.", "OK");
    }

    public void CallDoctor_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating)
            return;
        IsNavigating = true;
        Sentry.SentrySdk.AddBreadcrumb("ProviderPage Call Doctor Tapped");
        // If dialing is unsupported or no phone is known, nothing opens, but the flag is still
        // cleared.
        if (PhoneDialer.Default.IsSupported && _member.PrimaryCareProvider?.Phone != null)
        {
            PhoneDialer.Default.Open(_member.PrimaryCareProvider.Phone);
        }
        IsNavigating = false;
    }

    public async void VisitOffice_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating)
            return;
        IsNavigating = true;
        Sentry.SentrySdk.AddBreadcrumb("ProviderPage Map Doctor Tapped");
        try
        {
            // Platforms other than iOS and Android open nothing.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                await Launcher.OpenAsync("https://maps.apple.com/?q=" + _providerVM.ProviderMapNavigationAddress);
            }
            else if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                await Launcher.OpenAsync("geo:0,0?q=" + _providerVM.ProviderMapNavigationAddress);
            }
        }
        catch { }
        // This reset sits after the catch, so a failed launch still lets the page take further
        // taps.
        IsNavigating = false;
    }
}
