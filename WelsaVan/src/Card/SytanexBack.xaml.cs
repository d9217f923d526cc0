/*
 * Content view whose constructor only loads its XAML-declared layout.
 */
namespace WelsaVan.Views.Card;

public partial class SytanexBack : ContentView
{
	public SytanexBack()
	{
		InitializeComponent();
	}
}
