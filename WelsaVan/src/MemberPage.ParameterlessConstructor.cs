/*
 * Gives MemberPage a parameterless constructor that only calls InitializeComponent.
 */
using WelsaVan.Core.Models;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Views;

public partial class MemberPage : BaseContentPage
{
    public MemberPage()
    {
        InitializeComponent();
    }
}
