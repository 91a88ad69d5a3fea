/*
 * Loads the TextAsset at Resources path Json/<filename> and deserializes its text into T with
 * Unity's JsonUtility.
 */
using UnityEngine;

namespace Telretor
{
    public class Json
    {
        public static T Get<T>(string filename)
        {
            var source = Resources.Load<TextAsset>("Json/" + filename);

            return JsonUtility.FromJson<T>(source.text);
        }
    }
}
