/*
 * Loads the main and development settings assets, plus every ScriptableObject under
 * Resources/Settings, which it keys by type name. Once the application has loaded, it passes each
 * keyed asset and its type to Events.OnFirebaseUpdateRequest, unless the development asset
 * disables remote config.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telretor.Platform
{
    public static class Settings
    {
        public static Telretor.Settings.Settings settings;
        public static Telretor.Settings.Development development;

        private static readonly Dictionary<string, ScriptableObject> dictionary = new Dictionary<string, ScriptableObject>();

        public static void Initialize()
        {
            settings = Resources.Load<Telretor.Settings.Settings>("Telretor/Settings");
            development = Resources.Load<Telretor.Settings.Development>("Telretor/Development");

            foreach (ScriptableObject s in Resources.LoadAll<ScriptableObject>("Settings"))
            {
                // The key is built from the type name: AudioSettings becomes "settings.audio". Two
                // types that map to the same key overwrite each other, and the one loaded last
                // wins.
                dictionary["settings." + s.GetType().Name.Replace("Settings", "").ToLower()] = s;
            }

            Events.ApplicationLoaded += OnApplicationLoaded;
        }

        public static Dictionary<string, ScriptableObject> GetSettings()
        {
            return dictionary;
        }

        private static void OnApplicationLoaded()
        {
            if (development.disableRemoteConfig) return;

            foreach (ScriptableObject s in dictionary.Values)
            {
                Events.OnFirebaseUpdateRequest(s, s.GetType());
            }
        }
    }
}
