// Stands in for the OneSignal push notification SDK: only what the game calls. Init keeps the
// handler it is given; no notification ever arrives, so the handler is never called.
public static class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static OSInFocusDisplayOption inFocusDisplayType;

    static OneSignal()
    {
        UnityEngine.Host.OnReset += () => { inFocusDisplayType = OSInFocusDisplayOption.None; };
    }

    public static Builder StartInit(string appId)
    {
        return new Builder(appId);
    }

    public class Builder
    {
        public string AppId { get; private set; }
        public NotificationOpened OpenedHandler { get; private set; }

        internal Builder(string appId)
        {
            AppId = appId;
        }

        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            OpenedHandler = handler;
            return this;
        }

        public void EndInit()
        {
        }
    }
}

public class OSNotificationOpenedResult
{
}
