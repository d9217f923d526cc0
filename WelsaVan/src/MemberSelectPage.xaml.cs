using WelsaVan.Core.Models;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Views;

/// <summary>
/// Lists the people on the plan; choosing one sends "SetMember" with that member, then goes back.
/// </summary>
public partial class MemberSelectPage
{
    public MemberSelectPage(MemberSelectVM memberSelectVM)
    {
        InitializeComponent();
        Header.SetTitle("Member Select");
        MemberList.ItemsSource = memberSelectVM.Members;
    }

    private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;
        if (e.SelectedItem is SubMember member)
        {
            MessagingCenter.Send<ContentPage, SubMember>(this, "SetMember", member);
            await Navigation.PopAsync();
        }
        IsNavigating = false;
    }
}
