/*
 * Page code-behind that loads its XAML layout, then titles its header "EULA".
 */
using Microsoft.Maui;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Primitives;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace WelsaVan.Views.Legal;

public partial class EULAPage : ContentPage
{
	public EULAPage()
	{
		InitializeComponent();

		// Must follow InitializeComponent, which loads the XAML before Header is used.
		Header.SetTitle("EULA");
	}
}
