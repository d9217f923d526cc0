using Microsoft.Maui.Controls;

namespace WelsaVan.Core.Helpers.Alerts;

/// <summary>
/// Shows alerts on the page of the application's first window.
/// </summary>
public class ApplicationAlertService : IAlertService
{
    static Page Page => Application.Current!.Windows[0].Page!;

    public Task DisplayAlert(string title, string message, string cancel) =>
        Page.DisplayAlert(title, message, cancel);

    public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
        Page.DisplayAlert(title, message, accept, cancel);
}
