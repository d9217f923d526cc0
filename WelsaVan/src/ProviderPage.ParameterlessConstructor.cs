/*
 * Lets the provider page be created without arguments; the constructor only builds its
 * markup-defined layout.
 */
using Microsoft.Maui.Storage;
using WelsaVan.Core.Constants;
using WelsaVan.Core.ViewModels;
using Sentry;

namespace WelsaVan.Views;

public partial class ProviderPage : BaseContentPage
{
    public ProviderPage()
    {
       InitializeComponent();
    }
    
}
