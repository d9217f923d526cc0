/*
 * Presents a settings screen whose button handlers open the privacy preferences, password change,
 * privacy notice and licence pages, or sign the user out. Every handler checks and sets the
 * inherited IsNavigating flag around its navigation, so repeated taps during a pending navigation
 * are ignored. The privacy view model from the constructor is passed to the preferences page and
 * also clears the API token on sign-out.
 */
using WelsaVan.Core.CharMaps;
using WelsaVan.Core.Models;
using WelsaVan.Core.ViewModels;
using WelsaVan.Views.Legal;

namespace WelsaVan.Views.Settings;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SettingsPage : BaseContentPage
{
    private readonly PrivacyPreferencesVM _privacyPreferencesVM;

    public SettingsPage(PrivacyPreferencesVM privacyPreferencesVM)
    {
        InitializeComponent();
        Header.SetTitle("Settings");
        Header.HideBack();

        _privacyPreferencesVM = privacyPreferencesVM;
    }

    async void PrivacyPreferences_Clicked(object sender, EventArgs e)
    {
        if (IsNavigating)
            return;
        IsNavigating = true;
        await Navigation.PushAsync(new PrivacyPreferencesPage(_privacyPreferencesVM));
        IsNavigating = false;
    }

    async void ChangePassword_Clicked(object sender, EventArgs e)
    {
        if (IsNavigating)
            return;
        IsNavigating = true;
        await Shell.Current.GoToAsync("ChangePassword");
        IsNavigating = false;
    }

    async void PrivacyNotice_Clicked(object sender, EventArgs e)
    {
        if (IsNavigating)
            return;
        IsNavigating = true;
        await Navigation.PushAsync(new PrivacyPage());
        IsNavigating = false;
    }
    
    async void EULA_Clicked(object sender, EventArgs e)
    {
        if (IsNavigating)
            return;
        IsNavigating = true;
        await Navigation.PushAsync(new EULAPage());
        IsNavigating = false;
    }

    async void SignOut_Clicked(object sender, EventArgs e)
    {
        // The IsNavigating check runs only after the user confirms; cancelling the dialog does
        // nothing.
        if (await Shell.Current.DisplayAlert("Sign Out", "Are you sure you wish to sign out?", "SIGN OUT", "CANCEL"))
        {
            if (IsNavigating)
                return;
            IsNavigating = true;
            _privacyPreferencesVM.RemoveApiToken();
            // Broadcasting a null member under "SetMember" lets subscribers clear the signed-in
            // member before the absolute "//LoginPage" route replaces the navigation stack.
            MessagingCenter.Send<ContentPage, SubMember>(this, "SetMember", null);
            await Shell.Current.GoToAsync("//LoginPage");
            IsNavigating = false;
        }
    }
}
