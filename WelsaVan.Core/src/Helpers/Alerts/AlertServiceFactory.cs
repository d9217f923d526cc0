/*
 * Resolves an alert service from the dependency container, picking the Shell-based one when a MAUI
 * Shell is current and the application-level one otherwise, or by an explicit type.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace WelsaVan.Core.Helpers.Alerts;

public class AlertServiceFactory : IAlertServiceFactory
{
    private readonly IServiceProvider _serviceProvider;

    public AlertServiceFactory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public IAlertService GetAlertService()
    {
        // The check runs on each call, so the result follows whichever Shell is current at that
        // moment.
        return Shell.Current is not null
            ? _serviceProvider.GetRequiredService<ShellAlertService>()
            : _serviceProvider.GetRequiredService<ApplicationAlertService>();
    }

    public IAlertService GetAlertService(AlertServiceType type)
    {
        // Any value outside the two listed cases, including an undefined cast integer, throws
        // ArgumentOutOfRangeException.
        return type switch
        {
            AlertServiceType.Shell => _serviceProvider.GetRequiredService<ShellAlertService>(),
            AlertServiceType.Application => _serviceProvider.GetRequiredService<ApplicationAlertService>(),
            _ => throw new ArgumentOutOfRangeException(nameof(type), $"Not expected type value: {type}")
        };
    }
}
