using System;
using System.Collections.Generic;

namespace PlayFab.PlayStreamModels
{
    /// <summary>
    /// Used to indicate that a build was added to a given game
    /// </summary>
    public class TitleAddedGameBuildEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Same fields as TitleModifiedGameBuildEventData, but a separate type. Code that switches
        /// on the event type must handle both.
        /// </summary>
        public string BuildId;
        public List<Region> Regions;
        public int MinFreeGameSlots;
        public int MaxGamesPerHost;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that the API settings changed for a given title
    /// </summary>
    public class TitleAPISettingsChangedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Find what changed by comparing PreviousSettingsValues with SettingsValues flag by flag.
        /// Either reference can be null, so check it before reading flags.
        /// </summary>
        public APISettings PreviousSettingsValues;
        public APISettings SettingsValues;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that the catalog has been updated for a given title
    /// </summary>
    public class TitleCatalogUpdatedEventData : PlayStreamEventBase
    {
        public string CatalogVersion;
        /// <summary>
        /// Deleted is a plain bool, so it reads false unless the payload sets it.
        /// </summary>
        public bool Deleted;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that a client has been rate limited for a given title
    /// </summary>
    public class TitleClientRateLimitedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Same field set as TitleHighErrorRateEventData, but a distinct type. Handlers keyed on
        /// the type must cover both.
        /// </summary>
        public string GraphUrl;
        public string AlertEventId;
        public string API;
        public string ErrorCode;
        /// <summary>
        /// Level and AlertState are Nullable. Test HasValue before reading Value, which throws
        /// InvalidOperationException when empty.
        /// </summary>
        public Nullable<AlertLevel> Level;
        public Nullable<AlertStates> AlertState;
    }

    
    /// <summary>
    /// Used to indicate that a scheduled task has been completed for a given title
    /// </summary>
    public class TitleCompletedTaskEventData : PlayStreamEventBase
    {
        public string TaskType;
        public string TaskInstanceId;
        public bool IsAborted;
        /// <summary>
        /// AbortedAt is separate from IsAborted and can be null on its own. Read it only when
        /// HasValue is true.
        /// </summary>
        public Nullable<DateTime> AbortedAt;
        public Nullable<TaskInstanceStatus> Result;
        /// <summary>
        /// Summary is typed object, so its runtime type is whatever the deserializer produced.
        /// Check it before casting.
        /// </summary>
        public object Summary;
    }

    
    /// <summary>
    /// Used to indicate that a scheduled task has been created for a given title
    /// </summary>
    public class TitleCreatedTaskEventData : PlayStreamEventBase
    {
        public NameIdentifier ScheduledTask;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that a scheduled task has been deleted for a given title
    /// </summary>
    public class TitleDeletedTaskEventData : PlayStreamEventBase
    {
        public NameIdentifier ScheduledTask;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that a title has exceeded a limit
    /// </summary>
    public class TitleExceededLimitEventData : PlayStreamEventBase
    {
        public string LimitId;
        public string LimitDisplayName;
        public Nullable<MetricUnit> Unit;
        /// <summary>
        /// LimitValue and Value share the unit in Unit. For example, LimitValue 100 with Value 120
        /// is 20 over the limit.
        /// </summary>
        public double LimitValue;
        public double Value;
        public Dictionary<string,object> Details;
    }

    
    /// <summary>
    /// Used to indicate that a title is experiencing a high error rate
    /// </summary>
    public class TitleHighErrorRateEventData : PlayStreamEventBase
    {
        public string GraphUrl;
        public string AlertEventId;
        public string API;
        public string ErrorCode;
        public Nullable<AlertLevel> Level;
        public Nullable<AlertStates> AlertState;
    }

    
    /// <summary>
    /// Used to indicate that a player's password was reset for a given title
    /// </summary>
    public class TitleInitiatedPlayerPasswordResetEventData : PlayStreamEventBase
    {
        public string PlayerId;
        public string PlayerRecoveryEmailAddress;
        public string PasswordResetId;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that a title limit has been changed
    /// </summary>
    public class TitleLimitChangedEventData : PlayStreamEventBase
    {
        public string LimitId;
        public string LimitDisplayName;
        public Nullable<MetricUnit> Unit;
        public string TransactionId;
        /// <summary>
        /// Each of these can be null independently. Work out a change only when both the previous
        /// and the current value exist, e.g. 10 to 15 is +5.
        /// </summary>
        public Nullable<double> PreviousPriceUSD;
        public Nullable<double> PreviousValue;
        public Nullable<double> PriceUSD;
        public Nullable<double> Value;
    }

    
    /// <summary>
    /// Used to indicate that a game build was modified
    /// </summary>
    public class TitleModifiedGameBuildEventData : PlayStreamEventBase
    {
        public string BuildId;
        public List<Region> Regions;
        public int MinFreeGameSlots;
        public int MaxGamesPerHost;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that the news for a given title has been updated
    /// </summary>
    public class TitleNewsUpdatedEventData : PlayStreamEventBase
    {
        public string NewsId;
        public string NewsTitle;
        /// <summary>
        /// DateCreated is not nullable, so when unset it holds DateTime.MinValue.
        /// </summary>
        public DateTime DateCreated;
        public Nullable<NewsStatus> Status;
    }

    
    /// <summary>
    /// Used to indicate that a title permissions policy has been changed
    /// </summary>
    public class TitlePermissionsPolicyChangedEventData : PlayStreamEventBase
    {
        public string PolicyName;
        public string NewPolicy;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that CloudScript has been published for a title (Semi-deprecated - CloudScript upload is a deploy time event)
    /// </summary>
    public class TitlePublishedCloudScriptEventData : PlayStreamEventBase
    {
        public Int32 Revision;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that a title limit change has been requested
    /// </summary>
    public class TitleRequestedLimitChangeEventData : PlayStreamEventBase
    {
        public string LimitId;
        public string LimitDisplayName;
        public Nullable<MetricUnit> Unit;
        public string TransactionId;
        public string PreviousLevelName;
        public Nullable<double> PreviousPriceUSD;
        public Nullable<double> PreviousValue;
        public string LevelName;
        public Nullable<double> PriceUSD;
        public Nullable<double> Value;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that a scheduled Cloud Script executed
    /// </summary>
    public class TitleScheduledCloudScriptExecutedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// ScheduledTask is NameId here, while the other task events use NameIdentifier. Both carry
        /// Name and Id, but the types are not interchangeable.
        /// </summary>
        public NameId ScheduledTask;
        public string FunctionName;
        public ExecuteCloudScriptResult CloudScriptExecutionResult;
    }

    
    /// <summary>
    /// Used to indicate that a secretKey event occurred (deletion, creation, disabling, enabling, or expiring)
    /// </summary>
    public class TitleSecretKeyEventData : PlayStreamEventBase
    {
        public string SecretKeyId;
        public string SecretKeyName;
        /// <summary>
        /// As Nullable&lt;bool&gt;, null, false and true are three distinct states for Disabled and
        /// Deleted.
        /// </summary>
        public Nullable<bool> Disabled;
        public Nullable<DateTime> ExpiryDate;
        public Nullable<bool> Deleted;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that a scheduled task has been started for a given title
    /// </summary>
    public class TitleStartedTaskEventData : PlayStreamEventBase
    {
        public NameIdentifier ScheduledTask;
        public string TaskType;
        public object Parameter;
        public string TaskInstanceId;
        public string ScheduledByUserId;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that a statistic has been created, deleted, or changed for a given title
    /// </summary>
    public class TitleStatisticVersionChangedEventData : PlayStreamEventBase
    {
        public string StatisticName;
        /// <summary>
        /// StatisticVersion is UInt32 here but Int32 in PlayerStatistic. Values above 2,147,483,647
        /// do not fit an Int32 cast.
        /// </summary>
        public UInt32 StatisticVersion;
        public Nullable<StatisticResetIntervalOption> ScheduledResetInterval;
        public Nullable<DateTime> ScheduledResetTime;
    }

    
    /// <summary>
    /// Used to indicate that a store has been updated for a given title
    /// </summary>
    public class TitleStoreUpdatedEventData : PlayStreamEventBase
    {
        public string CatalogVersion;
        public string StoreId;
        public bool Deleted;
        public string UserId;
        public string DeveloperId;
    }

    
    /// <summary>
    /// Used to indicate that a scheduled task has been updated for a given title
    /// </summary>
    public class TitleUpdatedTaskEventData : PlayStreamEventBase
    {
        public NameIdentifier ScheduledTask;
        public bool HasRenamed;
        public string UserId;
        public string DeveloperId;
    }

    
    [Serializable]
    public class CouponGrantedInventoryItem
    {
        public string InstanceId;
        public string ItemId;
        public string CatalogVersion;
    }

    
    [Serializable]
    public class LogStatement
    {
        /// <summary>
        /// Level is a free string here, not the AlertLevel enum used by the alert events.
        /// </summary>
        public string Level;
        public string Message;
        public object Data;
    }

    
    [Serializable]
    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
        public string StackTrace;
    }

    
    [Serializable]
    public class ExecuteCloudScriptResult
    {
        public string FunctionName;
        public Int32 Revision;
        public object FunctionResult;
        public List<LogStatement> Logs;
        /// <summary>
        /// Both times are seconds as double, e.g. 0.25 is 250 ms.
        /// </summary>
        public double ExecutionTimeSeconds;
        public double ProcessorTimeSeconds;
        /// <summary>
        /// UInt32 tops out at 4,294,967,295 bytes, just under 4 GiB.
        /// </summary>
        public UInt32 MemoryConsumedBytes;
        public Int32 APIRequestsIssued;
        public Int32 HttpRequestsIssued;
        public ScriptExecutionError Error;
    }

    
    [Serializable]
    public class PlayerLocation
    {
        /// <summary>
        /// These codes are non-nullable, unlike in EventLocation. An unset code reads as the enum's
        /// zero value, not null.
        /// </summary>
        public ContinentCode ContinentCode;
        public CountryCode CountryCode;
        public string City;
        /// <summary>
        /// Null means no coordinate. It is not the same as 0, which is a real position.
        /// </summary>
        public Nullable<double> Latitude;
        public Nullable<double> Longitude;
    }

    
    [Serializable]
    public class AdCampaignAttribution
    {
        public string Platform;
        public string CampaignId;
        public DateTime AttributedAt;
    }

    
    [Serializable]
    public class PushNotificationRegistration
    {
        public Nullable<PushNotificationPlatform> Platform;
        public string NotificationEndpointARN;
    }

    
    [Serializable]
    public class PlayerLinkedAccount
    {
        public Nullable<LoginIdentityProvider> Platform;
        public string PlatformUserId;
        public string Username;
        public string Email;
    }

    
    [Serializable]
    public class PlayerStatistic
    {
        public string Id;
        public Int32 StatisticVersion;
        public Int32 StatisticValue;
        public string Name;
    }

    /// <summary>
    /// Unique name or id
    /// </summary>
    [Serializable]
    public class NameIdentifier
    {
        public string Name;
        public string Id;
    }

    
    [Serializable]
    public class APISettings
    {
        /// <summary>
        /// Every flag defaults to false when not set.
        /// </summary>
        public bool AllowClientToAddVirtualCurrency;
        public bool AllowClientToSubtractVirtualCurrency;
        public bool AllowClientToPostPlayerStatistics;
        public bool AllowClientToStartGames;
        public bool AllowServerToDeleteUsers;
        public bool UseSandboxPayments;
        public bool UseExternalGameServerProvider;
        public bool AllowNonUniquePlayerDisplayNames;
    }

    
    [Serializable]
    public class EventLocation
    {
        public Nullable<ContinentCode> ContinentCode;
        public Nullable<CountryCode> CountryCode;
        public string City;
        public Nullable<double> Latitude;
        public Nullable<double> Longitude;
    }

    /// <summary>
    /// Simple Name / ID pair
    /// </summary>
    [Serializable]
    public class NameId
    {
        public string Name;
        public string Id;
    }

    /// <summary>
    /// When available, PlayStream events include a property to reference the PlayStream event
    /// history, and the trigger which produced the event.
    /// </summary>
    [Serializable]
    public class PlayStreamEventHistory
    {
        /// <summary>
        /// The unique identifier (AzureQueueCorrelationId) of the underlying event which contributed to the production of
        /// this event
        /// </summary>
        public string ParentTriggerId;
        /// <summary>
        /// The PlayStream eventId of the underlying event which contributed to the production of this event
        /// </summary>
        public string ParentEventId;
        /// <summary>
        /// DEPRECATED - Use the ParentTriggerId property - Indicates that the specified event was a trigger for the current event
        /// </summary>
        public bool TriggeredEvents;
    }
}
