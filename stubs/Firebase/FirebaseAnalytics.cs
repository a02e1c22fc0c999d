// Stand-in for the Firebase Analytics SDK (Firebase.Analytics): every event and user property is
// written to the log, e.g. "Analytics level_up level=3".
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string EventLevelUp = "level_up";
        public const string ParameterLevel = "level";
        public const string ParameterValue = "value";

        /// <summary>
        /// Events are only written to the Unity log here, not collected or uploaded as the real SDK
        /// does.
        /// </summary>
        public static void LogEvent(string name)
        {
            Debug.Log("Analytics " + name);
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("Analytics " + string.Join(" ", new[] { name }.Concat(parameters.Select(p => p.Name + "=" + p.Text))));
        }

        /// <summary>
        /// The property is only logged here, not stored for the user.
        /// </summary>
        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("Analytics user property " + name + "=" + property);
        }
    }

    public class Parameter
    {
        internal readonly string Name;
        internal readonly string Text;

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Text = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Text = parameterValue.ToString(CultureInfo.InvariantCulture);
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Text = parameterValue.ToString(CultureInfo.InvariantCulture);
        }
    }
}
