// Stand-in for Firebase (App, Analytics, Remote Config): in-memory, synchronous, no network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther }

    public class FirebaseApp
    {
        /// <summary>
        /// Always reports Available without checking anything, whereas the real Firebase check
        /// inspects the device's dependencies and can report a problem.
        /// </summary>
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
        public static Task FixDependenciesAsync() { return Task.CompletedTask; }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLevelUp = "level_up";
        public const string EventPostScore = "post_score";
        public const string EventSelectContent = "select_content";
        public const string EventGenerateLead = "generate_lead";
        public const string EventPurchaseRefund = "purchase_refund";
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string ParameterLevel = "level";
        public const string ParameterScore = "score";
        public const string ParameterContentType = "content_type";
        public const string ParameterItemName = "item_name";
        public const string ParameterValue = "value";

        public static List<string> LoggedEvents = new List<string>();
        public static Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        public static void Reset() { LoggedEvents.Clear(); UserProperties.Clear(); }

        /// <summary>
        /// Only logs the flag: collection is never switched off here, so LogEvent keeps recording
        /// after collection is disabled, unlike the real SDK.
        /// </summary>
        public static void SetAnalyticsCollectionEnabled(bool enabled) { UnityEngine.Debug.Log("Analytics collection enabled: " + enabled); }
        public static void SetUserId(string userId) { UnityEngine.Debug.Log("Analytics user id: " + userId); }

        public static void SetUserProperty(string name, string value)
        {
            UserProperties[name] = value;
            UnityEngine.Debug.Log("Analytics user property: " + name + " = " + value);
        }

        public static void LogEvent(string name) { Record(name, ""); }
        public static void LogEvent(string name, string parameterName, long parameterValue) { Record(name, " (" + parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture) + ")"); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { Record(name, " (" + parameterName + "=" + parameterValue + ")"); }

        private static void Record(string name, string suffix)
        {
            LoggedEvents.Add(name);
            UnityEngine.Debug.Log("Analytics event: " + name + suffix);
        }
    }
}

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly object _value;
        public ConfigValue(object value) { _value = value; }

        public string StringValue
        {
            get
            {
                if (_value == null) return "";
                if (_value is bool b) return b ? "true" : "false";
                if (_value is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
                return _value.ToString();
            }
        }

        public long LongValue
        {
            get
            {
                string s = StringValue.Trim();
                if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return l;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return (long)d;
                return 0;
            }
        }

        public double DoubleValue
        {
            get { return double.TryParse(StringValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0; }
        }

        public bool BooleanValue
        {
            get { return string.Equals(StringValue.Trim(), "true", StringComparison.OrdinalIgnoreCase); }
        }
    }

    // Completed-at-once task: ContinueWith runs the continuation synchronously on the caller's thread.
    public class FetchTask
    {
        public bool IsCompleted { get { return true; } }
        public void ContinueWith(Action<FetchTask> continuation) { continuation?.Invoke(this); }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, object> _defaults = new Dictionary<string, object>();
        private static readonly Dictionary<string, object> _server = new Dictionary<string, object>();
        private static Dictionary<string, object> _fetched;
        private static readonly Dictionary<string, object> _active = new Dictionary<string, object>();

        public static void SetServerValue(string key, object value) { _server[key] = value; }

        public static void Reset() { _defaults.Clear(); _server.Clear(); _fetched = null; _active.Clear(); }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            _defaults.Clear();
            foreach (var kv in defaults) _defaults[kv.Key] = kv.Value;
        }

        /// <summary>
        /// Copies the values set with SetServerValue at once, with no network, throttling or cache
        /// expiry as the real fetch has.
        /// </summary>
        public static FetchTask FetchAsync()
        {
            _fetched = new Dictionary<string, object>(_server);
            UnityEngine.Debug.Log("Remote config fetched " + _fetched.Count + " value(s).");
            return new FetchTask();
        }

        public static bool ActivateFetched()
        {
            if (_fetched == null) return false;
            _active.Clear();
            foreach (var kv in _fetched) _active[kv.Key] = kv.Value;
            _fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            if (_active.TryGetValue(key, out object v) || _defaults.TryGetValue(key, out v)) return new ConfigValue(v);
            return new ConfigValue(null);
        }
    }
}
