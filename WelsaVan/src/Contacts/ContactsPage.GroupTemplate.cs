using Microsoft.Maui;
using Microsoft.Maui.Controls;
using WelsaVan.Core.Models;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Views.Contacts;

public partial class ContactsPage : BaseContentPage
{
	/// <summary>
	/// Each group renders as a fixed 50-unit header showing its Title, then its ContactList
	/// indented 10 units on the left, one itemTemplate row per contact.
	/// </summary>
	private DataTemplate CreateContactGroupTemplate(DataTemplate itemTemplate)
	{
		return new DataTemplate(() =>
		{
			var header = new Grid
			{
				RowDefinitions = { new RowDefinition { Height = new GridLength(50) } }
			};
			// Page-level "Background" resource wins; the application-wide one is the fallback. If
			// neither defines it, the header keeps its default background rather than failing.
			if (Resources.TryGetValue("Background", out var background)
				|| (Application.Current != null && Application.Current.Resources.TryGetValue("Background", out background)))
			{
				header.SetValue(VisualElement.BackgroundColorProperty, background);
			}

			var title = new Label { FontAttributes = FontAttributes.Bold };
			title.SetBinding(Label.TextProperty, "Title");
			header.Children.Add(title);

			var items = new StackLayout { Padding = new Thickness(10, 0, 0, 0) };
			items.SetBinding(BindableLayout.ItemsSourceProperty, "ContactList");
			BindableLayout.SetItemTemplate(items, itemTemplate);

			return new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { header, items }
			};
		});
	}
}
