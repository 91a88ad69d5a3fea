/*
 * Sends game analytics events to the GameAnalytics SDK and reads one remote setting from it. The
 * SDK is initialized only when the application-started event fires; until then the initialized
 * flag makes analytics and screen requests do nothing. A command-center update under the Telretor
 * publisher copies "inter_timer" into the interstitial time gap that the ad logic checks before
 * showing an interstitial.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Telretor.Platform
{
    public static class GameAnalytics
    {
        private static bool initialized;
        
        public static class Events
        {
            public static void Send(Telretor.Events.Event e)
            {
                // Only the event name is sent as a design event; its parameters are not.
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent(e.name);
            }

            public static void Screen(string name)
            {
                
            }
        }
        
        public static void Initialize()
        {
            Subscribe();
        }

        private static void Subscribe()
        {
            Telretor.Events.ApplicationLoaded += OnApplicationLoaded;
            Telretor.Events.ApplicationStarted += OnApplicationStarted;
            Telretor.Events.ApplicationFinished += OnApplicationFinished;
            Telretor.Events.ApplicationPaused += OnApplicationPaused;
            Telretor.Events.ApplicationResumed += OnApplicationResumed;

            Telretor.Events.PrivacyAccepted += OnPrivacyAccepted;
            Telretor.Events.PrivacyRejected += OnPrivacyRejected;

            Telretor.Events.AnalyticsRequest += OnAnalyticsRequest;
            Telretor.Events.AnalyticsScreenChangedRequest += OnAnalyticsScreenChangedRequest;
            
            GameAnalyticsSDK.GameAnalytics.OnCommandCenterUpdatedEvent += OnCommandCenterUpdateFunction;
        }
        
        private static void Unsubscribe()
        {
            
        }

        private static void OnApplicationLoaded()
        {
            
        }

        private static void OnApplicationStarted()
        {
            GameAnalyticsSDK.GameAnalytics.Initialize();
            // From here on, analytics requests are forwarded to the SDK.
            initialized = true;
        }

        private static void OnApplicationFinished()
        {
            
        }

        private static void OnApplicationResumed()
        {
            
        }

        private static void OnApplicationPaused(bool audio)
        {
            
        }

        private static void OnPrivacyAccepted()
        {
            
        }

        private static void OnPrivacyRejected()
        {
            
        }

        private static void OnAnalyticsRequest(Telretor.Events.Event e)
        {
            if (initialized) Events.Send(e);
        }

        private static void OnAnalyticsScreenChangedRequest(string name)
        {
            if (initialized) Events.Screen(name);
        }
        
        private static void OnCommandCenterUpdateFunction()
        {
            switch (Settings.settings.publisher)
            {
                case Publisher.Type.Telretor:
                    // The default "30" applies when the key has no value; int.Parse throws if the
                    // text is not a whole number.
                    string interTimer = GameAnalyticsSDK.GameAnalytics.GetCommandCenterValueAsString("inter_timer", "30");
                    Settings.settings.interstitial.time = int.Parse(interTimer);
                    break;
            }           
        }
    }
}
