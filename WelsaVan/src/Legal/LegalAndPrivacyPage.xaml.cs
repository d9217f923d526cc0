/*
 * Sets the legal and privacy screen's title and version label, and pushes PrivacyPage or EULAPage
 * when tapped.
 */
namespace WelsaVan.Views.Legal;

public partial class LegalAndPrivacyPage : BaseContentPage
{
    public LegalAndPrivacyPage()
	{
		InitializeComponent();

        Header.SetTitle("Legal & Privacy");

        var versionString = AppInfo.Current.VersionString;
        var buildString = AppInfo.Current.BuildString;
        // Version 1.2 with build 7 shows "App Version 1.2 (1.2.7)".
        AppVersionLabel.Text = $"App Version {versionString} (" +
            $"{versionString}.{buildString})";
	}

    private async void Privacy_Tapped(object sender, EventArgs e)
    {
        // Taps arriving while a push is pending return early, preventing duplicate pages.
        if (IsNavigating) return; IsNavigating = true;
        await Navigation.PushAsync(new PrivacyPage());
        IsNavigating = false;
    }

    private async void EULA_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) return; IsNavigating = true;
        await Navigation.PushAsync(new EULAPage());
        IsNavigating = false;
    }
}
