#pragma warning disable XC0022, XC0023

using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace WelsaVan.Views.Contacts;

public partial class ContactsPage
{
	private sealed partial class aw
	{
		internal ContactsPage root;

		public aw()
		{
		}

		internal object LoadDataTemplate()
		{
			RowDefinition rowDefinition = new RowDefinition();
			Label label = new Label();
			Grid grid = new Grid();
			StackLayout stackLayout = new StackLayout();
			StackLayout stackLayout2 = new StackLayout();
			stackLayout2.Orientation = StackOrientation.Vertical;
			stackLayout2.HorizontalOptions = LayoutOptions.FillAndExpand;
			// When "Background" is found in neither the page nor the application resources, the
			// grid keeps its default background rather than failing.
			if (this.TryFindResource("Background", out object background))
			{
				grid.SetValue(VisualElement.BackgroundColorProperty, background);
			}
			rowDefinition.Height = new GridLength(50.0);
			grid.RowDefinitions.Add(rowDefinition);
			label.SetBinding(Label.TextProperty, "Title");
			label.FontAttributes = FontAttributes.Bold;
			grid.Children.Add(label);
			stackLayout2.Children.Add(grid);
			stackLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ContactList");
			// Indents the contact rows 10 units from the left, below the header.
			stackLayout.Padding = new Thickness(10.0, 0.0, 0.0, 0.0);
			ax itemLoader = new ax();
			itemLoader.root = this.root;
			// Each contact gets a fresh view from ax, which shares the same root for its own
			// resource lookups.
			DataTemplate dataTemplate = new DataTemplate(itemLoader.LoadDataTemplate);
			BindableLayout.SetItemTemplate(stackLayout, dataTemplate);
			stackLayout2.Children.Add(stackLayout);
			return stackLayout2;
		}

		/// <summary>
		/// Looks in the page's own resources first, then the application's, so a page-level entry
		/// overrides an app-wide one with the same key.
		/// </summary>
		private bool TryFindResource(string key, out object value)
		{
			if (this.root != null && this.root.Resources.TryGetValue(key, out value))
			{
				return true;
			}
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return true;
			}
			value = null;
			return false;
		}
	}
}
