/*
 * Opens the store page and the publisher's social pages with Application.OpenURL, appending a
 * settings value to a fixed prefix. The social pages also raise their Events after opening.
 */
namespace Telretor.Platform
{
    public static class Media
    {
        private const string store = "https://play.google.com/store/apps/details?id=";
        private const string instagram = "https://www.instagram.com/";
        private const string facebook = "https://www.facebook.com/";
        private const string twitter = "https://twitter.com/";

        public static void OpenStore()
        {
            // Uses the Android index from the settings and raises no event.
            UnityEngine.Application.OpenURL(store + Settings.settings.indexes.android);
        }

        public static void OpenPublisherInstagram()
        {
            UnityEngine.Application.OpenURL(instagram + GetPublisher());
            Events.OnInstagramOpened();
        }

        public static void OpenPublisherFacebook()
        {
            UnityEngine.Application.OpenURL(facebook + GetPublisher());
            Events.OnFacebookOpened();
        }

        public static void OpenPublisherTwitter()
        {
            UnityEngine.Application.OpenURL(twitter + GetPublisher());
            Events.OnTwitterOpened();
        }

        private static string GetPublisher()
        {
            // The ToString text of the publisher setting, lowercased, becomes the page path.
            return Settings.settings.publisher.ToString().ToLower();
        }
    }
}
