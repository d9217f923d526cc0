/*
 * Lists the given members for selection; choosing one broadcasts it as a "SetPlan" message and
 * pops back to the previous page.
 */
using WelsaVan.Core.Models;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;

namespace WelsaVan.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PlanSelectView
{
	public PlanSelectView(List<Member> members)
	{
		InitializeComponent();
		this.Header.SetTitle("Plan Select");
		this.PlanList.ItemsSource = members;
    }

    private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // Ignores selections that arrive while an earlier pop is still awaited, so one selection
        // sends one message.
        if (IsNavigating) { return; }
        IsNavigating=true;
        if (e.SelectedItem is Member md)
        {
            MessagingCenter.Send<ContentPage, Member>(this, "SetPlan", md);
            await this.Navigation.PopAsync();
        }
        IsNavigating = false;
    }
}
