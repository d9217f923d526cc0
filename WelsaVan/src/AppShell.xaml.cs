using WelsaVan.Views.Auth.Forgot;

namespace WelsaVan;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        Routing.RegisterRoute("ChangePassword", typeof(ForgotStep2));
    }

    /// <summary>
    /// Shows the Billing tab for a subscriber's plan and hides it otherwise.
    /// </summary>
    public void SetBilling(bool isBillingAvailable) => BillingTab.IsVisible = isBillingAvailable;
}
