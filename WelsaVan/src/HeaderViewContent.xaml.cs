/*
 * A header bar with a title, a back control and a right-hand slot; tapping back either raises
 * BackTapped for a subscribing page or pops the navigation stack.
 */
using WelsaVan.Core.CharMaps;
namespace WelsaVan.Views;

public partial class HeaderViewContent : ContentView
{
	public HeaderViewContent()
	{
		InitializeComponent();  
        BackLayout.IsEnabled = true;
        BackLayout.IsVisible = true;
	}


    public void SetTitle(string title)
    {
        // Titles of 20 or more characters drop to font size 18, and nothing restores the size if a
        // later title is shorter.
        if (title.Length >= 20)
        {
            TitleLabel.FontSize = 18;

        }
        TitleLabel.Text = title;
        

    }

    /// <summary>
    /// When a page handles this, Back raises it instead of going back itself.
    /// </summary>
    public event EventHandler BackTapped;

	private async void BackPressed_Tapped(object sender, EventArgs e)
	{
        if (BackTapped is not null)
        {
            BackTapped(this, e);
            return;
        }

        // Disabling the layout during PopAsync stops a second tap from popping twice.
        BackLayout.IsEnabled = false;
        await Navigation.PopAsync();
        BackLayout.IsEnabled = true;
	}


    public void HideBack()
    {
        BackLayout.IsEnabled = false;
        BackLayout.IsVisible = false;
    }




    public HorizontalStackLayout RightView
    {
        get => RightLayout;
    }

    public Label Title
    {
        get => TitleLabel;
    }


    public void SetGridWider()
    {
        // Sets both side columns to width 75; column 1 is left unchanged.
        MainGrid.ColumnDefinitions[0].Width = 75;
        MainGrid.ColumnDefinitions[2].Width = 75;
    }
}
