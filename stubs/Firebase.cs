// Stand-in for the Firebase SDK for Unity (Firebase, Firebase.Analytics, Firebase.RemoteConfig), written from how
// this code calls it: analytics calls are printed; Remote Config has no server, so a fetch fails and reading a
// value throws, and the game keeps its own settings. Firebase.Extensions: continuations on the main thread.
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum LogLevel { Verbose, Debug, Info, Warning, Error, Assert }

    public sealed class FirebaseApp
    {
        public static LogLevel LogLevel { get; set; } = LogLevel.Info;
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string name, value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("Firebase.LogEvent " + name + " {" + string.Join(", ", parameters.Select(p => p.name + "=" + p.value)) + "}");
        }

        public static void SetCurrentScreen(string screenName, string screenClass) { Debug.Log("Firebase.SetCurrentScreen " + screenName); }

        public static void SetAnalyticsCollectionEnabled(bool enabled) { Debug.Log("Firebase.SetAnalyticsCollectionEnabled " + enabled); }
    }
}

namespace Firebase.RemoteConfig
{
    public class ConfigValue
    {
        public bool BooleanValue { get; }
        public double DoubleValue { get; }
    }

    public static class FirebaseRemoteConfig
    {
        /// <summary>
        /// This throws for every key. Firebase instead answers a default value for a key it has no
        /// value for.
        /// </summary>
        public static ConfigValue GetValue(string key) => throw new InvalidOperationException("Firebase Remote Config has no value for " + key);

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            Debug.Log("Firebase.RemoteConfig.FetchAsync failed: no server");
            return Task.FromException(new InvalidOperationException("no server"));
        }

        public static bool ActivateFetched() => false;
    }
}

namespace Firebase.Extensions
{
    // The frame loop's thread is the main thread, and a fetch has ended when it returns: the continuation runs at once.
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            continuation(task);
            return Task.CompletedTask;
        }
    }
}
