// Stand-in for MAUI's MessagingCenter (internal since MAUI 10): subscribers are keyed by sender
// type, argument type and message; Send calls each subscriber whose sender type the sender is.
namespace Microsoft.Maui.Controls;

public static class MessagingCenter
{
    sealed record Subscription(WeakReference Subscriber, Type Sender, Type Args, string Message, Action<object, object?> Callback);

    static readonly List<Subscription> subscriptions = new();

    public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback) where TSender : class
    {
        lock (subscriptions)
            subscriptions.Add(new Subscription(new WeakReference(subscriber), typeof(TSender), typeof(TArgs), message,
                (sender, args) => callback((TSender)sender, (TArgs)args!)));
    }

    public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
    {
        List<Subscription> matching;
        lock (subscriptions)
        {
            subscriptions.RemoveAll(s => !s.Subscriber.IsAlive);
            matching = subscriptions.Where(s => s.Message == message && s.Args == typeof(TArgs) && s.Sender.IsInstanceOfType(sender)).ToList();
        }
        foreach (var subscription in matching)
            subscription.Callback(sender, args);
    }
}
