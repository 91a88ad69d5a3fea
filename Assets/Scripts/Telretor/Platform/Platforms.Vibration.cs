using UnityEngine;

namespace Telretor.Platform
{
    // Stand-in for the device motor: the Development asset tells whether it exists.
    public static class Vibration
    {
        public static void Vibrate(Telretor.Vibration.Style style)
        {
            // Only logs, and only when the Development asset reports a motor.
            if (Available()) Debug.Log("Vibrate " + style);
        }

        public static bool Available()
        {
            return Settings.development.vibrationAvailable;
        }
    }
}
