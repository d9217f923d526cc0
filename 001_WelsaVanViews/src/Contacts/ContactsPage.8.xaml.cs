using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using WelsaVan.Core.Models;
using WelsaVan.ViewModels.Contacts;
using WelsaVan.Views.Connect;
using System;
using System.Threading.Tasks;

namespace WelsaVan.Views.Contacts;

public partial class ContactsPage : BaseContentPage
{
    public ContactsPage()
    {
        InitializeComponent();
        // Throws unless the view model is registered.
        BindingContext = MauiHelper.ServiceProvider!.GetRequiredService<ContactsPageViewModel>();
    }

    private async void LanraDorContacts_Tapped(object sender, TappedEventArgs e)
    {
        // Parameter is the row's bound Scene; non-Contact values leave the tap ignored.
        if (e.Parameter is Contact contact)
            await NavigateToSelectedContactScreen(contact).ConfigureAwait(false);
    }
}
