/*
 * Connects Firebase to the game's event hub for analytics, privacy consent and remote
 * configuration. Analytics events are sent with spaces in their names turned into underscores and
 * every parameter value turned into a string. Parameters, on a FirebaseUpdateRequest, fetches and
 * activates remote config, then writes matching values into the public fields of a
 * ScriptableObject by field name. Privacy accept or reject turns analytics collection on or off.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Firebase.Extensions;
using UnityEngine;
using UnityEngine.Events;

namespace Telretor.Platform
{
    public static class Firebase
    {
        public static class Events
        {
            public static void Send(Telretor.Events.Event e)
            {
                List<global::Firebase.Analytics.Parameter> parameters = new List<global::Firebase.Analytics.Parameter>();
                foreach (Telretor.Events.EventParameter p in e.parameters)
                {
                    // Every value is sent as its ToString() text, whatever its type.
                    parameters.Add(new global::Firebase.Analytics.Parameter(p.name, p.value.ToString()));
                }
            
                global::Firebase.Analytics.FirebaseAnalytics.LogEvent(e.name.Replace(" ", "_"), parameters.ToArray());
            }

            public static void Screen(string name)
            {
                global::Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen(name, null);
            }            
        }

        public static class Parameters
        {
            public static void Initialize()
            {
                Subscribe();
            }
            
            private static void Subscribe()
            {
                Telretor.Events.FirebaseUpdateRequest += OnUpdateRequest;
            }
            
            private static void Unsubscribe()
            {
                
            }            

            /// <summary>
            /// Runs after a successful fetch; for each public field whose name matches a remote
            /// key, it converts the value to the field's type.
            /// </summary>
            private static void OnUpdateRequest(ScriptableObject value, System.Type type)
            {
                Update(() =>
                {
                    foreach (System.Reflection.FieldInfo field in value.GetType().GetFields())
                    {
                        switch (System.Type.GetTypeCode(field.FieldType))
                        {
                            // Integer fields get the truncated remote number, converted to the
                            // field's width; a failed conversion leaves that field unchanged and
                            // moves on to the next.
                            case TypeCode.Int16: case TypeCode.Int32: case TypeCode.Int64:
                                try { field.SetValue(value, Convert.ChangeType(GetValueInteger(field.Name), field.FieldType)); } catch (System.Exception e) {}
                                break;
                            // Fields of other type codes, including Double and String, are left as
                            // they are.
                            case TypeCode.Single: case TypeCode.Decimal:
                                try { field.SetValue(value, Convert.ChangeType(GetValueDouble(field.Name), field.FieldType)); } catch (System.Exception e) {}
                                break;
                            case TypeCode.Boolean:
                                try { field.SetValue(value, GetValueBoolean(field.Name)); } catch (System.Exception e) {}
                                break;
                        }
                    }
                });
            }
            
            public static bool GetValueBoolean(string key)
            {
                return global::Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key).BooleanValue;
            }
            
            public static int GetValueInteger(string key)
            {
                // The cast truncates toward zero, so a remote 2.9 gives 2.
                return (int) global::Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key).DoubleValue;
            }
            
            public static float GetValueDouble(string key)
            {
                return (float) global::Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key).DoubleValue;
            }
            
            public static void Update(System.Action action = null)
            {
                // A zero cache expiration asks for fresh values on every call; the callback runs
                // on the main thread only after a fetch that succeeded and has been activated, and
                // is skipped otherwise.
                global::Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero).ContinueWithOnMainThread(task =>
                {
                    if (task.IsCompletedSuccessfully)
                    {
                        global::Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();                
                        action?.Invoke();                        
                    }
                });
            }
        }

        public static void Initialize()
        {
            // Firebase logging is limited to errors.
            global::Firebase.FirebaseApp.LogLevel = global::Firebase.LogLevel.Error;            
            Parameters.Initialize();
            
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
            
        }

        private static void OnApplicationPaused(bool audio)
        {
            
        }

        private static void OnPrivacyAccepted()
        {
            global::Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        }

        private static void OnPrivacyRejected()
        {
            global::Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(false);
        }

        private static void OnAnalyticsRequest(Telretor.Events.Event e)
        {
            // Unlike the other analytics platforms, this sends without checking any initialized
            // state.
            Events.Send(e);
        }
    }
}
