/*
 * Builds the row layouts for the contacts page's three kinds of contact lists, each as a
 * DataTemplate whose factory creates a new view tree for every item shown. Each row binds its
 * labels to the item's Contact properties. Each row also gets a tap recognizer whose
 * CommandParameter is bound to Scene or Value, so the page's tap handler receives that value with
 * the event. Colors and styles come through LookupResource, which prefers the page's own resources
 * over the application's.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using WelsaVan.Core.CharMaps;
using WelsaVan.Core.Converters;
using Contact = WelsaVan.Core.Models.Contact;

namespace WelsaVan.Views.Contacts;

public partial class ContactsPage
{
    /// <summary>
    /// A health contact row: a label and a gray secondary label stacked in one cell beside a
    /// forward arrow; a tap passes the row's Scene to HealthContacts_Tapped.
    /// </summary>
    private DataTemplate CreateHealthContactTemplate()
    {
        // The factory runs per item, so every row gets its own views and its own recognizer, and
        // their bindings resolve against that item's Contact.
        return new DataTemplate(() =>
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var row = new Grid
            {
                BackgroundColor = (Color)LookupResource("White")
            };
            // Fixed 50-unit height: the details grid's two 20-unit rows plus 5 units of padding
            // above and below add up to exactly 50.
            row.RowDefinitions.Add(new RowDefinition(new GridLength(50)));
            row.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            // The narrow 20-unit column holds the arrow, and the star column takes the remaining
            // width for the text.
            row.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(20)));

            var tap = new TapGestureRecognizer();
            tap.Tapped += HealthContacts_Tapped;
            // Only CommandParameter is bound, not Command, so the Scene value reaches the handler
            // through the event arguments.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(Contact.Scene));
            row.GestureRecognizers.Add(tap);

            var details = new Grid
            {
                Padding = new Thickness(0, 5)
            };
            details.RowDefinitions.Add(new RowDefinition(new GridLength(20)));
            details.RowDefinitions.Add(new RowDefinition(new GridLength(20)));

            var label = new Label();
            label.SetBinding(Label.TextProperty, nameof(Contact.Label));
            details.Children.Add(label);

            var secondaryLabel = new Label
            {
                TextColor = (Color)LookupResource("Gray500")
            };
            secondaryLabel.SetBinding(Label.TextProperty, nameof(Contact.SecondaryLabel));
            // Row 1 puts the secondary text under the main label; without it both labels would
            // share row 0 and overlap.
            Grid.SetRow(secondaryLabel, 1);
            details.Children.Add(secondaryLabel);

            row.Children.Add(details);

            var arrow = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = IonIconsMap.IosArrowForward,
                Style = (Style)LookupResource("IonIconsPrimary")
            };
            Grid.SetColumn(arrow, 1);
            row.Children.Add(arrow);

            layout.Children.Add(row);
            return layout;
        });
    }

    /// <summary>
    /// A doctor row: who the doctor is for and the doctor's name, the number to dial, and a phone
    /// icon; a tap dials the row's Value.
    /// </summary>
    private DataTemplate CreatePcpContactTemplate()
    {
        return new DataTemplate(() =>
        {
            var row = new Grid
            {
                BackgroundColor = (Color)LookupResource("White")
            };
            row.RowDefinitions.Add(new RowDefinition(new GridLength(60)));
            // A fixed 180-unit first column keeps the number column at the same position in every
            // row, whatever the length of the name.
            row.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(180)));
            row.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            row.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(20)));

            var tap = new TapGestureRecognizer();
            tap.Tapped += PCPContacts_Tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(Contact.Value));
            row.GestureRecognizers.Add(tap);

            var label = new Label();
            label.SetBinding(Label.TextProperty, nameof(Contact.Label));
            var secondaryLabel = new Label
            {
                TextColor = (Color)LookupResource("Gray500")
            };
            secondaryLabel.SetBinding(Label.TextProperty, nameof(Contact.SecondaryLabel));
            // The stack has no column set, so it sits in column 0; centering it vertically places
            // the two lines in the middle of the 60-unit row.
            row.Children.Add(new VerticalStackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { label, secondaryLabel }
            });

            var number = new Label();
            // The displayed text is Value passed through PhoneNumberConverter, while the tap
            // parameter above receives Value unconverted.
            number.SetBinding(Label.TextProperty, new Binding(nameof(Contact.Value), converter: new PhoneNumberConverter()));
            Grid.SetColumn(number, 1);
            row.Children.Add(number);

            var phone = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = MaterialIconsMap.Phone,
                Style = (Style)LookupResource("MaterialIcons")
            };
            Grid.SetColumn(phone, 2);
            row.Children.Add(phone);

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { row }
            };
        });
    }

    /// <summary>
    /// A plan contact row: its name and an arrow; a tap opens the page named by the row's Scene.
    /// </summary>
    private DataTemplate CreateWesternHealthContactTemplate()
    {
        return new DataTemplate(() =>
        {
            var row = new Grid
            {
                BackgroundColor = (Color)LookupResource("White")
            };
            row.RowDefinitions.Add(new RowDefinition(new GridLength(50)));
            row.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            row.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(20)));

            var label = new Label();
            label.SetBinding(Label.TextProperty, nameof(Contact.Label));
            row.Children.Add(label);

            var arrow = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = IonIconsMap.IosArrowForward,
                Style = (Style)LookupResource("IonIconsPrimary")
            };
            Grid.SetColumn(arrow, 1);
            row.Children.Add(arrow);

            var tap = new TapGestureRecognizer();
            tap.Tapped += LanraDorContacts_Tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(Contact.Scene));
            row.GestureRecognizers.Add(tap);

            // Unlike the other two templates, this outer stack is horizontal; the row is its only
            // child.
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { row }
            };
        });
    }

    /// <summary>
    /// Returns the resource under key, looking first in the page's own dictionary so page-level
    /// entries override application-wide ones with the same key. If neither dictionary holds the
    /// key, the application dictionary's indexer throws, and a null Application.Current also fails
    /// here. Callers cast the result, so a resource of the wrong type throws at the cast.
    /// </summary>
    private object LookupResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return Application.Current!.Resources[key];
    }
}
