/*
 * Displays the advice nurse contacts. Each tap handler records a Sentry breadcrumb and opens the
 * device dialer with one of the view model's numbers, using the inherited IsNavigating flag to
 * ignore taps while a handler is running.
 */
using Microsoft.Maui.ApplicationModel.Communication;
using WelsaVan.Core.ViewModels;
using Sentry;
using System;

namespace WelsaVan.Views.Contacts;

public partial class AdviceNursePage : BaseContentPage
{
    /// <summary>
    /// Also set as the binding context, so the numbers dialed come from the same view model
    /// instance the page binds to.
    /// </summary>
    AdviceNurseVM _adviceNurseVM = new AdviceNurseVM();
    public AdviceNursePage()
    {
        InitializeComponent();
        Header.SetTitle("Advice Nurse");
        BindingContext = _adviceNurseVM;
    }

    public void NursePhone_Tapped(object sender, EventArgs e)
    {
        // A tap arriving while the flag is set returns at once, without a breadcrumb or a dial.
        if (IsNavigating) return;
        IsNavigating = true;

        SentrySdk.AddBreadcrumb("Nurse Page Phone Tapped");

        // Where dialing is unsupported, the tap only leaves the breadcrumb, and the flag is still
        // cleared below.
        if (PhoneDialer.Default.IsSupported)
            PhoneDialer.Default.Open(_adviceNurseVM.PhoneNumber);

        IsNavigating = false;
    }

    public void VoiceTTYPhone_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;

        SentrySdk.AddBreadcrumb("Nurse Page VoiceTTY Tapped");

        if (PhoneDialer.Default.IsSupported)
           PhoneDialer.Default.Open(_adviceNurseVM.VoiceTTY);

        IsNavigating = false;
    }

    public void SprintTTYPhone_Tapped(object sender, EventArgs e)
    {
        if (IsNavigating) return;
        IsNavigating = true;

        SentrySdk.AddBreadcrumb("Nurse Page SprintTTY Tapped");

        if (PhoneDialer.Default.IsSupported)
           PhoneDialer.Default.Open(_adviceNurseVM.SprintTTY);

        IsNavigating = false;
    }
}
