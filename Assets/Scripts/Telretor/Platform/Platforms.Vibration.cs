using UnityEngine;

namespace Telretor.Platform
{
    // The device motor is not rebuilt: the Development asset tells whether it exists.
    public static class Vibration
    {
        public static void Vibrate(Telretor.Vibration.Style style)
        {
            if (Available()) Debug.Log("Vibrate " + style);
        }

        public static bool Available()
        {
            return Settings.development.vibrationAvailable;
        }
    }
}
