// Stand-in for Firebase Analytics (Firebase.Analytics): LogEvent prints the event as one line.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => UnityEngine.Runtime.Print("[analytics] " + name);

        public static void LogEvent(string name, string parameterName, int parameterValue) =>
            UnityEngine.Runtime.Print("[analytics] " + name + " " + parameterName + "=" + parameterValue);
    }
}
