/*
 * A factory hands out alert services, optionally picked by AlertServiceType; each service shows
 * one-button or two-button alerts.
 */
using System.Threading.Tasks;

namespace WelsaVan.Core.Helpers.Alerts;

public enum AlertServiceType
{
    Shell,
    Application
}

public interface IAlertService
{
    Task DisplayAlert(string title, string message, string cancel);
    /// <summary>
    /// The bool result reports which of the two buttons was picked.
    /// </summary>
    Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
}

public interface IAlertServiceFactory
{
    IAlertService GetAlertService();
    IAlertService GetAlertService(AlertServiceType type);
}
