/*
 * Popup showing a title, message and a single button that closes it.
 */
namespace WelsaVan.Views;

using Mopups.Pages;
using Mopups.Services;

public partial class AlertPage : PopupPage {
	public AlertPage(string title, string message, string buttonText) {
		InitializeComponent();
		Header.Text = title;
		Message.Text = message;
		Button.Text = buttonText;
	}
	private void Button_Clicked(object sender, System.EventArgs e) {
		// Removal is started but not awaited.
		MopupService.Instance.RemovePageAsync(this);
	}


}
