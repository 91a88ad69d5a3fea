/*
 * Keeps a stored on/off sound setting and plays audio references through pooled sound entities.
 * The state is read from storage once, in the static constructor. ChangeState and ToggleState go
 * through Enable or Disable, which store the new value, save storage and raise an event. Disabling
 * also stops every active pooled Sound.
 */
using UnityEngine;

using Telretor.Managers;

namespace Telretor
{
    public static class Sound
    {
        /// <summary>
        /// Storage key under which the state is kept as the enum's int value.
        /// </summary>
        private const string storageKey = "states.sound";

        public static State state;

        static Sound()
        {
            // A missing key yields 0, which casts to Enabled, the first enum member, so sound
            // starts on by default.
            state = (State) StorageManager.GetInt(storageKey, 0);
        }

        private static void Enable()
        {
            SetState(State.Enabled);
            SaveState();
            Events.OnSoundEnabled();
        }

        private static void Disable()
        {
            SetState(State.Disabled);
            SaveState();
            Events.OnSoundDisabled();
        }

        private static void Stop()
        {
            foreach (var sound in PoolsManager.GetPoolsActiveElements<Audio.Entities.Sound>())
            {
                sound.Stop();
            }
        }

        /// <summary>
        /// Returns null while sound is disabled, so callers must check the result. Spatial
        /// references get a SoundSpatial element from the pool and others a plain Sound; either is
        /// cast to Sound before playing.
        /// </summary>
        public static Audio.Entities.Node Play(Audio.Reference reference, float pitch, float volume, bool loop = false)
        {
            if (state == State.Enabled)
            {
                var sound = PoolsManager.CreateElement(reference.spatial ? typeof(Audio.Entities.SoundSpatial) : typeof(Audio.Entities.Sound)) as Audio.Entities.Sound;

                sound.Play(reference, pitch, volume, loop);

                return sound;
            }

            return null;
        }

        /// <summary>
        /// Takes the volume from the reference's target volume and never loops.
        /// </summary>
        public static Audio.Entities.Node Play(Audio.Reference reference, float pitch)
        {
            return Play(reference, pitch, reference.GetTargetVolume(), false);
        }

        /// <summary>
        /// Takes both pitch and volume from the reference's targets.
        /// </summary>
        public static Audio.Entities.Node Play(Audio.Reference reference, bool loop = false)
        {
            return Play(reference, reference.GetTargetPitch(), reference.GetTargetVolume(), loop);
        }

        private static void SetState(State state)
        {
            Sound.state = state;
        }

        public static State ChangeState(State state)
        {
            // Asking for the current state changes nothing: no event, no save, no stop.
            if (Sound.state != state)
            {
                Sound.state = state;

                switch (state)
                {
                    case State.Enabled:
                        Enable();
                        break;

                    case State.Disabled:
                        Disable();
                        // Stop runs after Disable so sounds that are already playing are silenced
                        // as well as new ones being refused.
                        Stop();
                        break;
                }
            }

            return Sound.state;
        }

        public static State ToggleState()
        {
            // Enable and Disable assign the state themselves, so the value returned below is
            // already the new one.
            switch (state)
            {
                case State.Enabled:
                    Disable();
                    Stop();
                    break;

                case State.Disabled:
                    Enable();
                    break;
            }

            return state;
        }

        private static void SaveState()
        {
            // Enabled is stored as 0 and Disabled as 1, matching the constructor's default of 0.
            StorageManager.SetInt(storageKey, (int) state);
            StorageManager.Save();
        }

        public enum State
        {
            Enabled,
            Disabled
        }
    }
}
