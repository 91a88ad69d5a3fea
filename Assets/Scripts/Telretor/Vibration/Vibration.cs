/*
 * Stored on/off vibration preference that gates calls into the platform vibration layer. The state
 * is loaded from storage when the class initializes, with 0 meaning Enabled. Vibrate does nothing
 * while the state is disabled; otherwise it passes the style to Platform.Vibration. ChangeState
 * and ToggleState update the state, raise the matching event and save it.
 */
using UnityEngine;

namespace Telretor
{
    public static class Vibration
    {
        public enum State
        {
            Enabled,
            Disabled
        }

        public enum Style
        {
            None,
            Light,
            Medium,
            Heavy
        }

        /// <summary>
        /// A missing key gives 0, so vibration defaults to Enabled.
        /// </summary>
        public static State state = (State) Telretor.Managers.StorageManager.GetInt("states.vibration", 0);

        public static void Vibrate(Style style)
        {
            if (state != State.Enabled)
            {
                return;
            }

            Platform.Vibration.Vibrate(style);
        }

        /// <summary>
        /// Reflects platform support only, not the stored preference.
        /// </summary>
        public static bool Available()
        {
            return Platform.Vibration.Available();
        }

        public static State ChangeState(State state)
        {
            // Requesting the current state returns it without raising an event or saving.
            if (Vibration.state != state)
            {
                Vibration.state = state;

                switch (state)
                {
                    case State.Enabled:
                        Events.OnVibrationEnabled();
                        break;

                    case State.Disabled:
                        Events.OnVibrationDisabled();
                        break;
                }

                SaveState();
            }

            return Vibration.state;
        }

        public static State ToggleState()
        {
            switch (Vibration.state)
            {
                case State.Enabled:
                    Vibration.state = State.Disabled;
                    Events.OnVibrationDisabled();
                    break;

                case State.Disabled:
                    Vibration.state = State.Enabled;
                    Events.OnVibrationEnabled();
                    break;
            }

            // Every toggle saves, even though ChangeState saves only when the value changes.
            SaveState();

            return Vibration.state;
        }

        private static void SaveState()
        {
            Managers.StorageManager.SetInt("states.vibration", (int) state);
            Managers.StorageManager.Save();
        }
    }
}
