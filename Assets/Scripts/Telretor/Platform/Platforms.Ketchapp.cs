/*
 * Answers privacy queries from Settings.development flags, and showing the settings raises the
 * accepted or rejected event at once.
 */
namespace Telretor.Platform
{
    // Stand-in for the Ketchapp privacy SDK: the Development asset answers.
    public static class Ketchapp
    {
        public static bool IsPrivacySettingsAvailable()
        {
            return Settings.development.permissionsAvailable;
        }

        public static bool IsPrivacySettingsAccepted()
        {
            return Settings.development.permissionsAccepted;
        }

        public static void ShowPrivacySettings()
        {
            // When the settings are unavailable, neither event fires, so listeners get no answer.
            if (IsPrivacySettingsAvailable() == false) return;

            if (IsPrivacySettingsAccepted()) Events.OnPrivacyAccepted();
            else Events.OnPrivacyRejected();
        }
    }
}
