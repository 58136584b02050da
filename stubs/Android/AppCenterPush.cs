// Stand-in for App Center Push (Microsoft.AppCenter.Push): Receive is where the App Center SDK
// would hand a push it got from the service to the app's handlers.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Push
{
    public class PushNotificationReceivedEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public IDictionary<string, string> CustomData { get; set; }
    }

    public static class Push
    {
        public static event EventHandler<PushNotificationReceivedEventArgs> PushNotificationReceived;

        public static void Receive(PushNotificationReceivedEventArgs e) => PushNotificationReceived?.Invoke(null, e);
    }
}
