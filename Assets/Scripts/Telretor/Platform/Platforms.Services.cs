using UnityEngine;

namespace Telretor.Platform
{
    // Stand-in for the game services: the Development asset answers.
    public static class Services
    {
        public enum Result { None, Succeed, Failed }

        public static void ShowLeaderboards()
        {
            // Only logs the services value from the Development asset.
            Debug.Log("ShowLeaderboards " + Settings.development.services);
        }
    }
}
