// Stand-in for Firebase Analytics (Firebase.Analytics): LogEvent records each event in FirebaseAnalytics.LoggedEvents; nothing is sent.
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        /// <summary>Stand-in's own: every event logged, in order.</summary>
        public static readonly List<(string Name, Parameter[] Parameters)> LoggedEvents = new List<(string, Parameter[])>();

        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            lock (LoggedEvents) LoggedEvents.Add((name, parameters));
        }
    }

    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        /// <summary>Stand-in's own: what was passed.</summary>
        public string Name { get; }

        /// <summary>Stand-in's own: what was passed.</summary>
        public object Value { get; }
    }
}
