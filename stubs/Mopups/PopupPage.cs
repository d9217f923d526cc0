// Stand-in for Mopups' PopupPage (the Mopups package is not served here): a page shown over the
// current page by MopupService.
namespace Mopups.Pages;

public class PopupPage : ContentPage
{
    /// <summary>
    /// Whether a tap on the dimmed background closes the popup.
    /// </summary>
    public bool CloseWhenBackgroundIsClicked { get; set; } = true;
}
