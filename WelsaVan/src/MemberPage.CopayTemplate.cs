/*
 * Builds the data template that renders each copay item as a two-row grid bound to the item's
 * properties. The top row stacks two labels, and the item's ApplyDeductible value decides which
 * one shows: the plain amount, or the amount followed by a red asterisk. The bottom row shows the
 * item's FormattedLocation.
 */
using WelsaVan.Core.Models;
using WelsaVan.Core.ViewModels;
using WelsaVan.Core.Constants;
using Microsoft.Maui.Dispatching;
using WelsaVan.Core.Converters;
using Microsoft.Maui.Controls;

namespace WelsaVan.Views;

public partial class MemberPage : BaseContentPage
{
    /// <summary>
    /// The factory runs once for each item the template renders, so every item gets its own grid
    /// and labels.
    /// </summary>
    private DataTemplate CreateCopayItemTemplate() => new DataTemplate(() =>
    {
        var grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(50) },
                new RowDefinition { Height = new GridLength(50) }
            }
        };

        // Plain amount, shown when no deductible applies
        var amountLabel = new Label
        {
            FontSize = 24,
            HorizontalOptions = LayoutOptions.Center
        };
        // Both amount labels sit in row 0 with opposite visibility bindings, so only one of them
        // is shown at a time.
        amountLabel.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("ApplyDeductible", converter: new InverseBoolConverter()));
        amountLabel.SetBinding(Label.TextProperty, new Binding("Amount"));
        grid.Children.Add(amountLabel);

        // Amount followed by a red asterisk, shown when the deductible applies
        var deductibleAmountSpan = new Span();
        deductibleAmountSpan.SetBinding(Span.TextProperty, new Binding("Amount"));

        var asteriskSpan = new Span { Text = "*" };
        // Looks up the "Red" resource on the page first and falls back to the application's
        // resources. If there is no current application, the result is null.
        object red = Resources.TryGetValue("Red", out var pageRed)
            ? pageRed
            : Application.Current?.Resources["Red"];
        // The color is set through SetValue because the resource lookup returns an untyped object.
        asteriskSpan.SetValue(Span.TextColorProperty, red);

        var formattedAmount = new FormattedString();
        formattedAmount.Spans.Add(deductibleAmountSpan);
        formattedAmount.Spans.Add(asteriskSpan);

        var deductibleLabel = new Label
        {
            FontSize = 24,
            HorizontalOptions = LayoutOptions.Center,
            FormattedText = formattedAmount
        };
        deductibleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ApplyDeductible"));
        grid.Children.Add(deductibleLabel);

        var locationLabel = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        locationLabel.SetBinding(Label.TextProperty, new Binding("FormattedLocation"));
        // Only this label is moved to row 1. The two amount labels stay in row 0 by default.
        Grid.SetRow(locationLabel, 1);
        grid.Children.Add(locationLabel);

        return grid;
    });
}
