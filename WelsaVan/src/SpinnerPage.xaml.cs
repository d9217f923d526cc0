/*
 * Defines a Mopups popup page whose content comes entirely from its paired XAML markup.
 */
namespace WelsaVan.Views;
public partial class SpinnerPage : Mopups.Pages.PopupPage
{
    public SpinnerPage()
    {
        InitializeComponent();
    }
}
