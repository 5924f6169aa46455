// Stand-in for the PlayFab SDK types that the vendored PlayStreamEvents.cs names; no member is used,
// so they have none.
namespace PlayFab.PlayStreamModels
{
    public class PlayStreamEventBase { }

    public enum Region { }
    public enum AlertLevel { }
    public enum AlertStates { }
    public enum TaskInstanceStatus { }
    public enum MetricUnit { }
    public enum NewsStatus { }
    public enum StatisticResetIntervalOption { }
    public enum ContinentCode { }
    public enum CountryCode { }
    public enum PushNotificationPlatform { }
    public enum LoginIdentityProvider { }
}
