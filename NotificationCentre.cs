using System.Collections.Generic;

/// <summary>
/// Game-wide events by Notification.Types. Send delivers the data at once to every handler
/// subscribed to that type, in the order they subscribed.
/// </summary>
public static class NotificationCentre
{
    public delegate void NotificationHandler(object eventData);

    private static readonly Dictionary<Notification.Types, List<NotificationHandler>> s_handlers = new Dictionary<Notification.Types, List<NotificationHandler>>();

    public static void Subscribe(Notification.Types type, NotificationHandler handler)
    {
        if (!s_handlers.ContainsKey(type))
            s_handlers[type] = new List<NotificationHandler>();
        s_handlers[type].Add(handler);
    }

    public static void Send(Notification.Types type, object data)
    {
        List<NotificationHandler> handlers;
        if (!s_handlers.TryGetValue(type, out handlers))
            return;
        // A handler that subscribes during delivery gets the next notification, not this one.
        foreach (NotificationHandler handler in handlers.ToArray())
            handler(data);
    }
}
