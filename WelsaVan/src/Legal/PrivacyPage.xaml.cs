/*
 * Shows the privacy notice page, setting its header title after loading the XAML.
 */
namespace WelsaVan.Views.Legal;

public partial class PrivacyPage : ContentPage
{
	public PrivacyPage()
	{
		InitializeComponent();

        Header.SetTitle("Privacy Notice");
	}
}
