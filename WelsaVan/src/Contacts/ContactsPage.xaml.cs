/*
 * Runs the contacts screen. The constructor sets the header and binds the page to the injected
 * view model, and the view model is reset each time the page appears. Each tap handler checks the
 * shared IsNavigating flag, sets it, does its work and clears it, so a tap that arrives while
 * another handler is still running is ignored. Taps either dial a number or push a detail page,
 * chosen by the CommandParameter string of the tapped Grid's first gesture recognizer.
 */
using Sentry;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Views.Contacts
{
    public partial class ContactsPage : BaseContentPage
    {
        /// <summary>
        /// Assigned once in the constructor. It is then used for binding, for ResetVM and for the
        /// IsMemberSytanex check on customer-service taps.
        /// </summary>
        private ContactsVM _contactsVM;

        public ContactsPage(ContactsVM contactsVM)
        {
            InitializeComponent();
            Header.SetTitle("Contacts");
            Header.HideBack();

            _contactsVM = contactsVM;

            this.BindingContext = _contactsVM;
        }

        // Support 911 (Emergency Services)
        public void EmergencyServices_Tapped(object sender, EventArgs e)
        {
            // If a tap arrives while a handler is still running, this handler returns at once
            // without touching the flag.
            if (this.IsNavigating)
            {
                return;
            }
            this.IsNavigating = true;

            SentrySdk.AddBreadcrumb("Emergency Services Tapped");

            // When the device has no dialer, the tap does nothing but still clears the flag below.
            if (PhoneDialer.Default.IsSupported)
            {
                PhoneDialer.Default.Open("911");
            }
            this.IsNavigating = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including a return from a pushed detail page, not
            // only on the first display.
            _contactsVM.ResetVM();
        }

        // Support NurseAdvice, BehavioralHealth, Travel Assistance
        public async void HealthContacts_Tapped(object sender, EventArgs e)
        {
            if (this.IsNavigating)
            {
                return;
            }
            this.IsNavigating = true;

            try
            {
                // If the first recognizer is not a TapGestureRecognizer, the cast throws, and the
                // empty catch swallows the error so the flag is still cleared.
                if (sender is Grid grid && grid.GestureRecognizers.Any())
                {
                    string? contactType = (string?)((TapGestureRecognizer)grid.GestureRecognizers[0]).CommandParameter;

                    if (!string.IsNullOrEmpty(contactType))
                    {
                        SentrySdk.AddBreadcrumb("Contacts Page Navigate to " + contactType);

                        // Matching is exact and case-sensitive. Any other non-empty value, such as
                        // "nurse", is logged as a breadcrumb but pushes nothing.
                        if(contactType == "Nurse")
                        {
                            await Navigation.PushAsync(new AdviceNursePage());
                        } 
                        else if (contactType == "Behavioral")
                        {
                            await Navigation.PushAsync(new BehavioralHealthPage());
                        }
                        else if (contactType == "TravelAssistance")
                        {
                            await Navigation.PushAsync(new TravelAssistancePage());
                        }
                    }
                }
            }
            catch
            { }
            // Because PushAsync is awaited, taps stay blocked until the push finishes.
            this.IsNavigating = false;
        }

        // Support CustomerService, BillingEligibility
        public async void LanraDorContacts_Tapped(object sender, EventArgs e)
        {
            if (this.IsNavigating)
            {
                return;
            }
            this.IsNavigating = true;

            try
            {
                if (sender is Grid grid && grid.GestureRecognizers.Any())
                {
                    // Same lookup as in HealthContacts_Tapped, but this one only accepts the keys
                    // "CustomerService" and "BillingEligibility".
                    string? contactType = (string?)((TapGestureRecognizer)grid.GestureRecognizers[0]).CommandParameter;

                    if (!string.IsNullOrEmpty(contactType))
                    {
                        SentrySdk.AddBreadcrumb("Contacts Page Navigate to " + contactType);

                        if (contactType == "CustomerService")
                        {
                            // IsMemberSytanex is read at tap time, after ResetVM has run in
                            // OnAppearing.
                            await Navigation.PushAsync(new CustomerServicePage(_contactsVM.IsMemberSytanex()));
                        } 
                        else if (contactType == "BillingEligibility")
                        {
                            await Navigation.PushAsync(new PremiumBillingPage());
                        }
                    }
                }
            }
            catch
            { }
            // This runs after a push finishes, after a key that matched nothing, or after a
            // swallowed exception.
            this.IsNavigating = false;
        }

        // Support PCP
        public void PCPContacts_Tapped(object sender, EventArgs e)
        {
            if (this.IsNavigating)
            {
                return;
            }
            this.IsNavigating = true;

            SentrySdk.AddBreadcrumb("Contacts Page PCP tapped");

            try
            {
                if (sender is Grid grid && grid.GestureRecognizers.Any())
                {
                    // Here the CommandParameter holds the phone number to dial directly, not a key
                    // for choosing a page.
                    string? phoneNumber = (string?)((TapGestureRecognizer)grid.GestureRecognizers[0]).CommandParameter;

                    if(PhoneDialer.Default.IsSupported && !string.IsNullOrEmpty(phoneNumber))
                    {
                        PhoneDialer.Default.Open(phoneNumber);
                    }
                }
            }
            catch 
            { }
            // This handler is synchronous, so the flag is set and cleared within a single call.
            this.IsNavigating = false;
        }
    }
}
