using WelsaVan.ViewModels.Contacts;
using ContactGroup = WelsaVan.Core.Models.Contacts;

namespace WelsaVan.Views.Contacts;

public partial class ContactsPage : BaseContentPage
{
	readonly ContactsVM? vm;

	public ContactsPage()
	{
		InitializeComponent();

		// vm is null when the markup sets no ContactsVM as the binding context.
		vm = (BindingContext as ContactsVM);
	}

	View CreateContactsGroupView()
	{
		var titleLabel = new Label()
		{
			FontAttributes = FontAttributes.Bold
		};
		titleLabel.SetBinding(Label.TextProperty, static (ContactGroup c) => c.Title);

		var header = new Grid
		{
			RowDefinitions = { new RowDefinition { Height = new GridLength(50) } },
			Children =
			{
				titleLabel
			}
		};
		// If "Background" is missing from both dictionaries, null is applied and the header band
		// gets no background.
		header.SetValue(VisualElement.BackgroundColorProperty, LookupStaticResource("Background"));

		var contactList = new StackLayout();
		contactList.SetBinding(BindableLayout.ItemsSourceProperty, static (ContactGroup c) => c.ContactList);
		contactList.Padding = new Thickness(10, 0, 0, 0);
		// The template builds each row of the group's ContactList.
		BindableLayout.SetItemTemplate(contactList, new DataTemplate(CreateContactView));

		return new StackLayout
		{
			Orientation = StackOrientation.Vertical,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Children =
			{
				header,
				contactList
			}
		};
	}

	/// <summary>
	/// Looks the key up in this page's resources first, then in the application's, so a page-level
	/// entry overrides an app-wide one. Returns null when neither defines it.
	/// </summary>
	object? LookupStaticResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
			return value;

		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;

		return null;
	}
}
