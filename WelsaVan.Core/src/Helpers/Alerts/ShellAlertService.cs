/*
 * Routes both alert forms to Shell.Current, so an alert needs a Shell showing; the two-button form
 * answers true for accept.
 */
using Microsoft.Maui.Controls;

namespace WelsaVan.Core.Helpers.Alerts;

/// <summary>
/// Shows alerts on the current Shell.
/// </summary>
public class ShellAlertService : IAlertService
{
    public Task DisplayAlert(string title, string message, string cancel) =>
        Shell.Current.DisplayAlert(title, message, cancel);

    public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
        Shell.Current.DisplayAlert(title, message, accept, cancel);
}
