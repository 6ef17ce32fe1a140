// Stand-in for Firebase Analytics: each event goes to the log with its parameter.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void SetUserId(string id) => Debug.Log("analytics: user " + id);
        public static void LogEvent(string name) => Debug.Log("analytics: " + name);
        public static void LogEvent(string name, string parameterName, object parameterValue) =>
            Debug.Log("analytics: " + name + " " + parameterName + "=" + parameterValue);
    }
}
