/*
 * Passes straight through to PlayerPrefs. Set calls change values only in memory until Save or an
 * application quit writes them to disk, which is why callers such as Music call Save right after
 * setting.
 */
using UnityEngine;

namespace Telretor.Managers
{
    public static class StorageManager
    {
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
