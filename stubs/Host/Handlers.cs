// Stand-ins for the phone's platform handlers and services (no device here): a window handler
// with a MauiContext, a handler for pages, and the services MAUI asks that context for (the dialog
// presenters and the animation clock); everything else comes from the app's container.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Handlers;

namespace Host;

sealed class WindowHandler() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow, WindowHandler>()), IWindowHandler
{
    protected override object CreatePlatformElement() => new();
}

sealed class PageHandler() : ViewHandler<IView, object>(new PropertyMapper<IView, PageHandler>())
{
    protected override object CreatePlatformView() => new();
}

/// <summary>
/// The phone's own services in front of the app's container.
/// </summary>
sealed class PhoneServices(IServiceProvider app, Dictionary<Type, object> own, Dictionary<string, object> keyed)
    : IServiceProvider, IKeyedServiceProvider
{
    public object? GetService(Type serviceType) =>
        own.TryGetValue(serviceType, out var service) ? service : app.GetService(serviceType);

    public object? GetKeyedService(Type serviceType, object? serviceKey) =>
        serviceKey is string key && keyed.TryGetValue(key, out var service)
            ? service
            : ((IKeyedServiceProvider)app).GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} keyed {serviceKey}.");
}
