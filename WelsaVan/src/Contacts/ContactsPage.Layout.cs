/*
 * Builds the contacts page in code: a 51-unit header row above a scroll view holding an emergency
 * notice, a tappable 911 row and three view-model-bound contact lists.
 */
using WelsaVan.Core.Models;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using WelsaVan.Core.CharMaps;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Views.Contacts;

public partial class ContactsPage : BaseContentPage
{
    private HeaderViewContent Header;

    public ContactsPage()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        Title = "ContactsPage";

        Header = new HeaderViewContent();

        var emergencyInfo = new Grid
        {
            Padding = new Thickness(10, 0, 0, 0),
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(50) },
                new RowDefinition { Height = new GridLength(50) }
            }
        };
        emergencyInfo.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("Background"));

        var emergencyTitle = new Label
        {
            Text = "Emergency Services",
            FontAttributes = FontAttributes.Bold
        };
        emergencyInfo.Children.Add(emergencyTitle);

        var emergencyNotice = new Label
        {
            Text = "If you are having a medical or psychiatric emergency, please call 911"
        };
        Grid.SetRow(emergencyNotice, 1);
        emergencyInfo.Children.Add(emergencyNotice);

        var emergencyRow = new Grid
        {
            Padding = new Thickness(20, 0, 10, 0),
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(50) }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(180) },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = new GridLength(20) }
            }
        };
        emergencyRow.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("White"));

        var emergencyTap = new TapGestureRecognizer();
        emergencyTap.Tapped += EmergencyServices_Tapped;
        emergencyRow.GestureRecognizers.Add(emergencyTap);

        var emergencyName = new Label { Text = "Emergency Services" };
        emergencyName.SetValue(Label.TextColorProperty, GetStaticResource("Red"));
        emergencyRow.Children.Add(emergencyName);

        var emergencyNumber = new Label { Text = "911" };
        Grid.SetColumn(emergencyNumber, 1);
        emergencyRow.Children.Add(emergencyNumber);

        var phoneIcon = new Label
        {
            Text = MaterialIconsMap.Phone,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        phoneIcon.SetValue(VisualElement.StyleProperty, GetStaticResource("MaterialIcons"));
        Grid.SetColumn(phoneIcon, 2);
        emergencyRow.Children.Add(phoneIcon);

        var pcpContacts = new StackLayout();
        pcpContacts.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(ContactsVM.PCPContactsList)));
        pcpContacts.Padding = new Thickness(10, 0);
        BindableLayout.SetItemTemplate(pcpContacts, CreateContactGroupTemplate(CreatePcpContactTemplate()));

        var healthContacts = new StackLayout();
        healthContacts.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(ContactsVM.HealthContactsList)));
        healthContacts.Padding = new Thickness(10, 0);
        BindableLayout.SetItemTemplate(healthContacts, CreateContactGroupTemplate(CreateHealthContactTemplate()));

        var westernHealthContacts = new StackLayout();
        westernHealthContacts.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(ContactsVM.LanraDorContacts)));
        westernHealthContacts.Padding = new Thickness(10, 0);
        BindableLayout.SetItemTemplate(westernHealthContacts, CreateContactGroupTemplate(CreateWesternHealthContactTemplate()));

        var contactsStack = new VerticalStackLayout { Spacing = 0 };
        contactsStack.Children.Add(emergencyInfo);
        contactsStack.Children.Add(emergencyRow);
        contactsStack.Children.Add(pcpContacts);
        contactsStack.Children.Add(healthContacts);
        contactsStack.Children.Add(westernHealthContacts);

        var scroll = new ScrollView { Content = contactsStack };
        Grid.SetRow(scroll, 1);

        var root = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(51) },
                new RowDefinition { Height = GridLength.Star }
            }
        };
        root.Children.Add(Header);
        root.Children.Add(scroll);

        Content = root;
    }

    /// <summary>
    /// Checks the page's resources before the application's, so a page-level key overrides an
    /// app-wide one, and returns null when neither has it.
    /// </summary>
    private object GetStaticResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
