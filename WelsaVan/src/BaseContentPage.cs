/*
 * Static helpers push popups onto the shared Mopups stack: an error alert, and a spinner that is
 * not stacked twice and is cleared after thirty seconds.
 */
using System.Linq;

namespace WelsaVan.Views;
using Mopups.Pages;
using Mopups.Services;

public class BaseContentPage : ContentPage
{
	internal bool IsNavigating;

	public static void DisplayError(string title, string message, string buttonText)
	{
	    MopupService.Instance.PushAsync(new AlertPage(title, message, buttonText));
	}

	public static async Task<bool> DisplaySpinner() {
	    if (MopupService.Instance.PopupStack.Any(x => x is SpinnerPage)) return true;
	    await MopupService.Instance.PushAsync(new SpinnerPage());
	    SpinnerTimeout();
	    return true;
	}

	private static async void SpinnerTimeout() {
		await Task.Delay(new TimeSpan(0, 0, 30));
		// If a spinner is still up, this clears every popup on the stack, not just the spinner.
		if (MopupService.Instance.PopupStack.Any(x => x is SpinnerPage))
	        await MopupService.Instance.PopAllAsync(true);
	}
}
