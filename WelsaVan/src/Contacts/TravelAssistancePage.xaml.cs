/*
 * Code-behind for a page that binds to a TravelAssistanceVM and, on taps, opens its website or
 * app-store URL in the system browser or dials its phone number. Each handler checks and sets the
 * shared IsNavigating flag so that taps arriving while one is in progress are ignored, records a
 * Sentry breadcrumb, then clears the flag.
 */
using Microsoft.Maui.ApplicationModel.Communication;
using WelsaVan.Core.ViewModels;
using Sentry;

namespace WelsaVan.Views.Contacts
{
    public partial class TravelAssistancePage : BaseContentPage
    {
        /// <summary>
        /// One instance per page serves both as the binding context and as the source of the URLs
        /// and phone number.
        /// </summary>
        private readonly TravelAssistanceVM _travelAssistanceVM = new TravelAssistanceVM();

        public TravelAssistancePage()
        {
            InitializeComponent();
            Header.SetTitle("Travel Assistance");
            BindingContext = _travelAssistanceVM;
        }

         public async void TravelWebsite_Tapped(object sender, EventArgs e)
        {
            if (IsNavigating)
                return;

            IsNavigating = true;

            SentrySdk.AddBreadcrumb("Travel Assistance Web Tapped");
            // Any failure to open the browser is swallowed, so the flag below is still reset.
            try
            {
                await Browser.Default.OpenAsync(_travelAssistanceVM.TravelAssistanceUrl, BrowserLaunchMode.SystemPreferred);
            }
            catch { }

            IsNavigating = false;
        }

        public void TravelAssistancePhoneNumber_Tapped(object sender, EventArgs e)
        {
            if (IsNavigating)
                return;

            IsNavigating = true;

            SentrySdk.AddBreadcrumb("Travel Assistance Phone Tapped");
            // On devices without a dialer the tap only leaves the breadcrumb.
            if (PhoneDialer.Default.IsSupported)
                PhoneDialer.Default.Open(_travelAssistanceVM.PhoneNumber);
            IsNavigating = false;
        }

        public async void MobileAppStore_Tapped(object sender, EventArgs e)
        {
            if (IsNavigating)
                return;

            IsNavigating = true;
            SentrySdk.AddBreadcrumb("Travel Assistance AppStore Tapped");
            // Handled like the website tap, but with the mobile URL.
            try
            {
                await Browser.Default.OpenAsync(_travelAssistanceVM.MobileUrl, BrowserLaunchMode.SystemPreferred);
            }
            catch { }

            IsNavigating = false;
        }
    }
}
