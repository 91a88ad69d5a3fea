/*
 * Keeps a stored enabled/disabled preference for the gyroscope and reads the rotation rate from
 * Unity's Input.gyro. The preference is loaded from storage when the class initializes.
 * ChangeState and ToggleState update it, raise the matching event and write it back.
 */
using UnityEngine;

namespace Telretor
{
    public static class Gyroscope
    {
        /// <summary>
        /// A missing key gives 0, which is Enabled.
        /// </summary>
        public static State state = (State) Managers.StorageManager.GetInt("states.gyroscope", 0);

        /// <summary>
        /// Reports whether Unity's gyro is enabled, independent of the stored preference.
        /// </summary>
        public static bool Available()
        {
            return Input.gyro.enabled;
        }

        /// <summary>
        /// With the default ignoreGyroscopeState of true, the rate is returned whatever the
        /// preference. Only passing false while the state is Disabled yields Vector3.zero.
        /// </summary>
        public static Vector3 GetRotation(bool ignoreGyroscopeState = true)
        {
            switch (Gyroscope.state)
            {
                case State.Enabled:
                    return Input.gyro.rotationRate;
                default: if (ignoreGyroscopeState)
                    {
                        return Input.gyro.rotationRate;
                    }

                    break;
            }

            return Vector3.zero;
        }

        public static State ChangeState(State state)
        {
            // Requesting the current state returns it without raising an event or saving.
            if (Gyroscope.state != state)
            {
                Gyroscope.state = state;

                switch (state)
                {
                    case State.Enabled:
                        Events.OnGyroscopeEnabled();
                        break;

                    case State.Disabled:
                        Events.OnGyroscopeDisabled();
                        break;
                }

                SaveState();
            }

            return Gyroscope.state;
        }

        public static State ToggleState()
        {
            switch (Gyroscope.state)
            {
                case State.Enabled:
                    Gyroscope.state = State.Disabled;
                    Events.OnGyroscopeDisabled();
                    break;
                case State.Disabled:
                    Gyroscope.state = State.Enabled;
                    Events.OnGyroscopeEnabled();
                    break;
            }

            // Unlike ChangeState, a toggle saves every time it is called.
            SaveState();

            return Gyroscope.state;
        }

        private static void SaveState()
        {
            Managers.StorageManager.SetInt("states.gyroscope", (int) state);
            Managers.StorageManager.Save();
        }

        public enum State
        {
            Enabled,
            Disabled
        }
    }
}
