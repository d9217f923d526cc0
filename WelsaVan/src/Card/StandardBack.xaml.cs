/*
 * Code-behind for a content view that only loads its markup.
 */
namespace WelsaVan.Views.Card;

public partial class StandardBack : ContentView
{
	public StandardBack()
	{
		// Builds the view's elements from its XAML markup.
		InitializeComponent();

	}
}
