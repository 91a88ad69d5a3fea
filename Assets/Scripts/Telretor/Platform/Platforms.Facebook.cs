/*
 * Sends game analytics events to the Facebook SDK. Initialize starts FB.Init, which activates the
 * app once it is ready, and subscribes to the game's event hub straight away. Analytics requests
 * that arrive before initialization finishes are dropped by the FB.IsInitialized checks, and each
 * resume activates the app again.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace Telretor.Platform
{
    public static class Facebook
    {
        public static class Events
        {
            public static void Send(Telretor.Events.Event e)
            {
                // Parameter names become dictionary keys, so Dictionary.Add throws on a repeated
                // name.
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                foreach (Telretor.Events.EventParameter p in e.parameters)
                {
                    dictionary.Add(p.name, p.value);
                }
                
                // The indexer overwrites any parameter also named fb_description.
                dictionary["fb_description"] = e.description;
                
                // The null argument logs the event without a value to sum.
                FB.LogAppEvent(e.name,  null, dictionary);
            }

            public static void Screen(string name)
            {
                
            }            
        }
        
        public static void Initialize()
        {
            FB.Init(() =>
            {  
                if (FB.IsInitialized) 
                {  
                    FB.ActivateApp();
                }
            });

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
        }
        
        private static void Unsubscribe()
        {
            
        }

        private static void OnApplicationLoaded()
        {
            
        }

        private static void OnApplicationStarted()
        {
            
        }

        private static void OnApplicationFinished()
        {
            
        }

        private static void OnApplicationResumed()
        {
            // Activates the app again on each resume once the SDK is ready.
            if (FB.IsInitialized) FB.ActivateApp();
        }

        private static void OnApplicationPaused(Boolean audio)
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
            if (FB.IsInitialized)
            {
                Events.Send(e);
            }            
        }

        private static void OnAnalyticsScreenChangedRequest(String name)
        {
            if (FB.IsInitialized)
            {
                Events.Screen(name);
            }            
        }
    }
}
