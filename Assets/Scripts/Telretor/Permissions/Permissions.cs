/*
 * Routes privacy-settings queries and display to the publisher chosen in
 * Platform.Settings.settings.publisher. Only the Ketchapp publisher reports availability and
 * acceptance, or shows a dialog. The Telretor publisher and any other value report that no
 * settings are available.
 */
using Telretor.Platform;

namespace Telretor
{
    public static class Permissions
    {
        public static bool IsPrivacySettingsAvailable()
        {
            switch (Platform.Settings.settings.publisher)
            {
                case Publisher.Type.Telretor:
                    return false;

                case Publisher.Type.Ketchapp:
                    return Ketchapp.IsPrivacySettingsAvailable();

                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// When privacy settings are not available, consent is treated as given and true is
        /// returned. Only an available Ketchapp publisher defers to its own acceptance check.
        /// </summary>
        public static bool IsPrivacySettingsAccepted()
        {
            if (IsPrivacySettingsAvailable())
            {
                switch (Platform.Settings.settings.publisher)
                {
                    case Publisher.Type.Telretor:
                        return false;

                    case Publisher.Type.Ketchapp:
                        return Ketchapp.IsPrivacySettingsAccepted();

                    default:
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Publishers other than Ketchapp make this a no-op.
        /// </summary>
        public static void ShowPrivacySettings()
        {
            switch (Platform.Settings.settings.publisher)
            {
                case Publisher.Type.Ketchapp:
                    Ketchapp.ShowPrivacySettings();
                    break;
            }
        }

        public static void HidePrivacySettings()
        {
        }
    }
}
