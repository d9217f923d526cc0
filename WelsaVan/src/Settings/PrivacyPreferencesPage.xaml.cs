/*
 * Settings page bound to an injected privacy preferences view model, which it saves before popping
 * itself off the navigation stack when its back button is tapped.
 */
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Views.Settings;


public partial class PrivacyPreferencesPage : BaseContentPage
{
    private readonly PrivacyPreferencesVM _privacyPreferencesVM;

    public PrivacyPreferencesPage(PrivacyPreferencesVM privacyPreferencesVM)
    {
        InitializeComponent();
        Header.SetTitle("Preferences");
        _privacyPreferencesVM = privacyPreferencesVM;
        BindingContext = _privacyPreferencesVM;
    }

    private async void PrivacyPreferences_Back_Button_Tapped(object sender, EventArgs e)
    {
        // Repeat taps are ignored while a pop is in flight, so Save and PopAsync run only once per
        // exit.
        if (IsNavigating)
        {
            return;
        }

        IsNavigating = true;

        _privacyPreferencesVM.Save();
        await Navigation.PopAsync();
        IsNavigating = false;
    }

}
