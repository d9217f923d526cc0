using WelsaVan.Core.CharMaps;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Views.Auth.Forgot;

public partial class ForgotStep2 : BaseContentPage
{
    /// <summary>
    /// Uses the runtime type, so a derived page reports its own class name.
    /// </summary>
    protected override string PageName => $"{this.GetType().Name}";

    public ForgotStep2(ForgotPasswordVM vm)
    {
        Shell.SetTabBarIsVisible(this, false);
        Title = $"{this.GetType().Name}";

        InitializeComponent();
    }
}
