using WelsaVan.Core.Controllers.Contacts;
using WelsaVan.Core.Models;
using WelsaVan.Core.Services;
using WelsaVan.Views.Controls;
using WelsaVan.Views.Events;
using WelsaVan.Views.Messages;
using System.Linq;

namespace WelsaVan.Views.Contacts;

public partial class ContactsPage : BaseContentPage
{
    private ContactsController _Controller;

    private bool Loaded;

    public ContactsController Controller
    {
        get => _Controller;
        set
        {
            // Unsubscribe the old controller first so it no longer updates this page.
            if (_Controller != null)
            {
                _Controller.PropertyChanged -= OnProperyChanged;
            }

            _Controller = value;
            BindingContext = _Controller;
            _Controller.PropertyChanged += OnProperyChanged;
        }
    }

    private void OnProperyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Controller.BaseContacts))
        {
            PCPPhonesNumber.IsVisible = Controller.BaseContacts.Count() > 0;
            PCPEmails.IsVisible = Controller.BaseEmails.Count() > 0;
            PCPPhonesNumber.GestureRecognizers.Where(x => x is TapGestureRecognizer).ToList().ForEach(x => ((TapGestureRecognizer)x).CommandParameter = nameof(Controller.BaseContacts));
            PCPEmails.GestureRecognizers.Where(x => x is TapGestureRecognizer).ToList().ForEach(x => ((TapGestureRecognizer)x).CommandParameter = nameof(Controller.BaseEmails));
        }
    }

    public ContactsPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        // State is reloaded on every appearance so the header controller is rebuilt each time,
        // even when the page body is already loaded.
        var State = await DependencyService.Get<IStatefulContent>().Initialization.LoadState();
        HeaderControl.Controller = State.ContactsLogic.HeaderControllerAssembly.Build();
        // Subscribed here and removed in OnDisappearing, so the static Send event holds this page
        // only while it is visible.
        ContactsController.Send += Listen;

        // After the first appearance the existing Controller is kept and no refresh is attempted.
        if (Loaded)
        {
            base.OnAppearing();
            return;
        }

        Loaded = true;
        // A refresh runs only when RefreshContent is not later than ContactRefreshTime.
        bool Refresh = DependencyService.Get<IUpdateSignal>().RefreshContent <= DependencyService.Get<IUpdateSignal>().ContactRefreshTime;
        Controller = State.ContactsLogic.ControllerAssembly.Build();

        if (Refresh)
        {
            // Not awaited, so the page appears without waiting; the list updates through the
            // BaseContacts change notification.
            _ = Controller.CollectContacts(Tools.Cacheable.Cache.Off);
        }

        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        var State = DependencyService.Get<IStatefulContent>().Initialization.State;
        // Both controllers are captured as assemblies so the next OnAppearing can rebuild them
        // from State.
        State.ContactsLogic.HeaderControllerAssembly = HeaderControl.Controller.BunchCreationAssembly();
        State.ContactsLogic.ControllerAssembly = Controller.BunchCreationAssembly();
        DependencyService.Get<IStatefulContent>().Initialization.State = State;

        ContactsController.Send -= Listen;

        base.OnDisappearing();
    }
}
