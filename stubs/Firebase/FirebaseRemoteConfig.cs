// Stand-in for the Firebase Remote Config SDK (Firebase.RemoteConfig): defaults from the app, and a
// stand-in console (ConsoleValues, host-set) whose values a fetch brings in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> _consoleValues;
        static Dictionary<string, string> _defaults;
        static Dictionary<string, string> _fetched;
        static Dictionary<string, string> _active;

        /// <summary>
        /// Host setting: the values on the console; FetchAsync then ActivateFetched makes them
        /// override the defaults.
        /// </summary>
        public static Dictionary<string, string> ConsoleValues
        {
            get
            {
                if (_consoleValues == null)
                {
                    _consoleValues = new Dictionary<string, string>();
                }
                return _consoleValues;
            }
            set { _consoleValues = value; }
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            // Set once per launch: an earlier launch's fetched values are not kept.
            _fetched = null;
            _active = null;
            _defaults = new Dictionary<string, string>();
            foreach (var pair in defaults)
            {
                _defaults[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture) ?? string.Empty;
            }
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            _fetched = new Dictionary<string, string>(ConsoleValues);
            return Task.CompletedTask;
        }

        /// <summary>
        /// False when nothing was fetched since the last activation.
        /// </summary>
        public static bool ActivateFetched()
        {
            if (_fetched == null)
                return false;

            _active = _fetched;
            _fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            string text;
            if (_active != null && _active.TryGetValue(key, out text))
                return new ConfigValue(text);
            if (_defaults != null && _defaults.TryGetValue(key, out text))
                return new ConfigValue(text);
            return new ConfigValue(string.Empty);
        }
    }

    /// <summary>
    /// A stored text read as the asked type (invariant culture); text that does not parse gives 0 / false.
    /// </summary>
    public struct ConfigValue
    {
        readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue
        {
            get { return text ?? string.Empty; }
        }

        public double DoubleValue
        {
            get
            {
                double value;
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public long LongValue
        {
            get
            {
                long value;
                return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public bool BooleanValue
        {
            get { return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase); }
        }
    }
}
