/*
 * Keeps the music on or off state, loaded once from storage with the settings default as the
 * fallback. ToggleState flips the state, saves it at once and raises the matching event. Play
 * draws a pooled audio node only while music is enabled.
 */
using Telretor.Managers;

namespace Telretor
{
    public static class Music
    {
        private const string storageKey = "states.music";

        public static State state;

        static Music()
        {
            // The state is stored as the enum's int, so Enabled is 0 and Disabled is 1. Reordering
            // State would change the meaning of saved values.
            state = (State) StorageManager.GetInt(storageKey, (int) (Platform.Settings.settings.musicEnabledDefault ? State.Enabled : State.Disabled));
        }

        private static void Enable()
        {
            SetState(State.Enabled);
            SaveState();
            Events.OnMusicEnabled();
        }

        private static void Disable()
        {
            SetState(State.Disabled);
            SaveState();
            Events.OnMusicDisabled();
        }

        private static void Stop()
        {
            // Only the exact Audio.Entities.Node pool is searched, and its list is a copy, so
            // stopping elements cannot disturb the loop.
            foreach (var music in PoolsManager.GetPoolActiveElements<Audio.Entities.Node>())
            {
                music.Stop();
            }
        }

        /// <summary>
        /// Returns null while music is disabled, so callers must check the result before using the
        /// node.
        /// </summary>
        public static Audio.Entities.Node Play(Audio.Reference reference, bool loop = false)
        {
            if (state == State.Enabled)
            {
                var music = PoolsManager.CreateElement<Audio.Entities.Node>();

                music.Play(reference, reference.GetTargetPitch(), reference.GetTargetVolume(), loop);

                return music;
            }

            return null;
        }

        private static void SetState(State state)
        {
            Music.state = state;
        }

        public static State ToggleState()
        {
            switch (state)
            {
                case State.Enabled:
                    // Disabling also stops whatever is playing. Enabling starts nothing, so music
                    // returns only on the next Play.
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
