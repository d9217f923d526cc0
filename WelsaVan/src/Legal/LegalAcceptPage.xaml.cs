/*
 * Shows the EULA and then the privacy notice on one page. Each counts as accepted only once the
 * checkbox is ticked and its grid has been scrolled to the bottom. Accepting the second document
 * stores a "legal" preference and pops the page.
 */
using WelsaVan.Core;

namespace WelsaVan.Views.Legal;

public partial class LegalAcceptPage : BaseContentPage
{
    /// <summary>
    /// While this is false, Next_Tapped judges the EULA grid; once true, it judges the privacy
    /// grid.
    /// </summary>
    private bool EULAAccepted = false;
    private bool PrivacyAccepted = false;
	public LegalAcceptPage()
	{
		InitializeComponent();

		EULAViewGrid.IsVisible = true;

		Header.HideBack();
		Header.SetTitle("EULA");
	}

    private async void Next_Tapped(object sender, EventArgs e)
    {
		// IsNavigating blocks repeated taps while an alert or the pop is awaited.
		if (IsNavigating)
			return;

		IsNavigating = true;
        if (AcceptCheckbox.IsChecked == false)
        {
            await DisplayAlert("Legal", "You must accept to continue", "OK");
        }
		else if (!EULAAccepted && EULAViewGrid.HasScrolledToBottom)
        {
            EULAAccepted = true;
            // The box is cleared so the user must tick it again for the privacy notice.
            AcceptCheckbox.IsChecked = false;
            EULAViewGrid.IsVisible = false;
            PrivacyViewGrid.IsVisible = true;
            Header.SetTitle("Privacy Notice");
        }
        else if (!EULAAccepted && !EULAViewGrid.HasScrolledToBottom)
        {
            await DisplayAlert("Legal", "You must view the entire EULA before accepting", "OK");
        }
        else if (!PrivacyAccepted && PrivacyViewGrid.HasScrolledToBottom)
        {
            PrivacyAccepted = true;
			// The preference is written only when App.Current is an App, but the page pops either
			// way.
			if (App.Current is App app)
				app.GetKeyStoreService().SetPreference<bool>("legal", true);
			await Navigation.PopAsync();
        }
        else if (!PrivacyAccepted && !PrivacyViewGrid.HasScrolledToBottom)
        {
            await DisplayAlert("Legal", "You must view the entire Privacy Notice before accepting", "OK");
        }
		IsNavigating = false;

    }
}
