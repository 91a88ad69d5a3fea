/*
 * A static event hub that separates senders from listeners: every On method raises its matching
 * event, and a few do more, such as sending an analytics Event when a screen or popup changes, or
 * running a loading callback after the listeners. Events fire synchronously on the caller's
 * thread, so all handlers run before the On method returns. Nothing is buffered, so a listener
 * that subscribes late misses earlier raises.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Telretor
{
    public static class Events
    {
        /// <summary>
        /// An analytics payload made of a name, a free-text description and ordered parameters. The
        /// parameters list starts empty so that collection initializers can add to it.
        /// </summary>
        public class Event
        {
            public string name;
            public string description;
            public List<EventParameter> parameters = new List<EventParameter>();
        }

        /// <summary>
        /// One named value of an Event. Because value is an object, any type can be passed and
        /// receivers must cast it.
        /// </summary>
        public class EventParameter
        {
            public string name;
            public object value;
        }

        #region Application

        public static event Action ApplicationLoaded;
        public static event Action<float> ApplicationLoadedStep;
        public static event Action ApplicationStarted;
        public static event Action ApplicationFinished;
        /// <summary>
        /// The bool sent with ApplicationPaused is whatever the caller passes as audio, and this
        /// class does not interpret it.
        /// </summary>
        public static event Action<bool> ApplicationPaused;
        public static event Action ApplicationResumed;

        /// <summary>
        /// The ?. call reads the delegate once, so a handler that unsubscribes during a raise
        /// cannot cause a null dereference. Raising an event with no subscribers does nothing.
        /// </summary>
        public static void OnApplicationLoaded() { ApplicationLoaded?.Invoke(); }
        public static void OnApplicationLoadedStep(float progress) { ApplicationLoadedStep?.Invoke(progress); }
        public static void OnApplicationStarted() { ApplicationStarted?.Invoke(); }
        public static void OnApplicationFinished() { ApplicationFinished?.Invoke(); }
        public static void OnApplicationPaused(bool audio) { ApplicationPaused?.Invoke(audio); }
        public static void OnApplicationResumed() { ApplicationResumed?.Invoke(); }

        #endregion

        #region Privacy, Analytics

        public static event Action PrivacyAccepted;
        public static event Action PrivacyRejected;
        /// <summary>
        /// AnalyticsRequest takes the structured Event, while AnalyticsScreenChangedRequest takes
        /// only a screen name. OnScreenShowed raises both together.
        /// </summary>
        public static event Action<Event> AnalyticsRequest;
        public static event Action<string> AnalyticsScreenChangedRequest;
        /// <summary>
        /// Carries a ScriptableObject with a Type, and this class passes both through without
        /// inspecting either.
        /// </summary>
        public static event Action<ScriptableObject, Type> FirebaseUpdateRequest;

        public static void OnPrivacyAccepted() { PrivacyAccepted?.Invoke(); }
        public static void OnPrivacyRejected() { PrivacyRejected?.Invoke(); }
        public static void OnAnalyticsRequest(Event e) { AnalyticsRequest?.Invoke(e); }
        public static void OnAnalyticsScreenChangedRequest(string name) { AnalyticsScreenChangedRequest?.Invoke(name); }
        public static void OnFirebaseUpdateRequest(ScriptableObject value, Type type) { FirebaseUpdateRequest?.Invoke(value, type); }

        #endregion

        #region Ad

        /// <summary>
        /// The Ironsource provider raises AdShowed, then AdSucceed or AdFailed, then AdHidden, all
        /// within one Show call.
        /// </summary>
        public static event Action<Platform.Ad.Type> AdShowed;
        public static event Action<Platform.Ad.Type> AdHidden;
        public static event Action<Platform.Ad.Type> AdSucceed;
        public static event Action<Platform.Ad.Type> AdFailed;
        public static event Action AdEnabled;
        public static event Action AdDisabled;
        /// <summary>
        /// Promotions have their own showed, hidden and failed events, but a successful promotion
        /// is reported through AdSucceed with the Promotion type.
        /// </summary>
        public static event Action<bool> PromotionShowed;
        public static event Action PromotionHidden;
        public static event Action PromotionFailed;
        /// <summary>
        /// The request start and finish events pair an ad type with, at the end, its Result.
        /// </summary>
        public static event Action<Platform.Ad.Type> AdRequestStarted;
        public static event Action<Platform.Ad.Type, Platform.Ad.Result> AdRequestFinished;

        public static void OnAdShowed(Platform.Ad.Type type) { AdShowed?.Invoke(type); }
        public static void OnAdHidden(Platform.Ad.Type type) { AdHidden?.Invoke(type); }
        public static void OnAdSucceed(Platform.Ad.Type type) { AdSucceed?.Invoke(type); }
        public static void OnAdFailed(Platform.Ad.Type type) { AdFailed?.Invoke(type); }
        public static void OnAdEnabled() { AdEnabled?.Invoke(); }
        public static void OnAdDisabled() { AdDisabled?.Invoke(); }
        public static void OnPromotionShowed(bool audio) { PromotionShowed?.Invoke(audio); }
        public static void OnPromotionHidden() { PromotionHidden?.Invoke(); }
        public static void OnPromotionFailed() { PromotionFailed?.Invoke(); }
        public static void OnAdRequestStarted(Platform.Ad.Type type) { AdRequestStarted?.Invoke(type); }
        public static void OnAdRequestFinished(Platform.Ad.Type type, Platform.Ad.Result result) { AdRequestFinished?.Invoke(type, result); }

        #endregion

        #region Loading

        public static event Action<Action> LoadingShowed;
        public static event Action<Action> LoadingHidden;

        /// <summary>
        /// Listeners receive the callback first, and then it runs here once every listener has
        /// returned, even when there are no listeners. A null callback is skipped.
        /// </summary>
        public static void OnLoadingShowed(Action action)
        {
            LoadingShowed?.Invoke(action);
            action?.Invoke();
        }

        /// <summary>
        /// Uses the same order as OnLoadingShowed: listeners first, then the callback.
        /// </summary>
        public static void OnLoadingHidden(Action action)
        {
            LoadingHidden?.Invoke(action);
            action?.Invoke();
        }

        #endregion

        #region Sound, Music, Vibration, Gyroscope

        /// <summary>
        /// Each setting has a separate enabled and disabled event with no payload. Music raises its
        /// pair after saving the new state.
        /// </summary>
        public static event Action SoundEnabled;
        public static event Action SoundDisabled;
        public static event Action MusicEnabled;
        public static event Action MusicDisabled;
        public static event Action VibrationEnabled;
        public static event Action VibrationDisabled;
        public static event Action GyroscopeEnabled;
        public static event Action GyroscopeDisabled;

        public static void OnSoundEnabled() { SoundEnabled?.Invoke(); }
        public static void OnSoundDisabled() { SoundDisabled?.Invoke(); }
        public static void OnMusicEnabled() { MusicEnabled?.Invoke(); }
        public static void OnMusicDisabled() { MusicDisabled?.Invoke(); }
        public static void OnVibrationEnabled() { VibrationEnabled?.Invoke(); }
        public static void OnVibrationDisabled() { VibrationDisabled?.Invoke(); }
        public static void OnGyroscopeEnabled() { GyroscopeEnabled?.Invoke(); }
        public static void OnGyroscopeDisabled() { GyroscopeDisabled?.Invoke(); }

        #endregion

        #region Screens

        /// <summary>
        /// The start and finish events pass the Screen object, while Showed and Hidden pass only
        /// its name.
        /// </summary>
        public static event Action<Screens.Screen> ScreenStartShowing;
        public static event Action<Screens.Screen> ScreenStartHiding;
        public static event Action<Screens.Screen> ScreenFinishShowing;
        public static event Action<Screens.Screen> ScreenFinishHiding;
        public static event Action<string> ScreenShowed;
        public static event Action<string> ScreenHidden;

        public static void OnScreenStartShowing(Screens.Screen screen) { ScreenStartShowing?.Invoke(screen); }
        public static void OnScreenStartHiding(Screens.Screen screen) { ScreenStartHiding?.Invoke(screen); }
        public static void OnScreenFinishShowing(Screens.Screen screen) { ScreenFinishShowing?.Invoke(screen); }
        public static void OnScreenFinishHiding(Screens.Screen screen) { ScreenFinishHiding?.Invoke(screen); }

        /// <summary>
        /// The order matters to listeners: ScreenShowed fires first, then the screen-change
        /// request, then an analytics Event named "Screen Showed" whose description and single name
        /// parameter both hold the screen name.
        /// </summary>
        public static void OnScreenShowed(string name)
        {
            ScreenShowed?.Invoke(name);
            OnAnalyticsScreenChangedRequest(name);
            OnAnalyticsRequest(new Event { name = "Screen Showed", description = name, parameters = { new EventParameter { name = "name", value = name } } });
        }

        /// <summary>
        /// Unlike popups, hiding a screen sends no analytics request.
        /// </summary>
        public static void OnScreenHidden(string name) { ScreenHidden?.Invoke(name); }

        #endregion

        #region Popups

        public static event Action<Popups.Popup> PopupStartShowing;
        public static event Action<Popups.Popup> PopupStartHiding;
        public static event Action<Popups.Popup> PopupFinishShowing;
        public static event Action<Popups.Popup> PopupFinishHiding;
        public static event Action<string> PopupShowed;
        public static event Action<string> PopupHidden;

        public static void OnPopupStartShowing(Popups.Popup popup) { PopupStartShowing?.Invoke(popup); }
        public static void OnPopupStartHiding(Popups.Popup popup) { PopupStartHiding?.Invoke(popup); }
        public static void OnPopupFinishShowing(Popups.Popup popup) { PopupFinishShowing?.Invoke(popup); }
        public static void OnPopupFinishHiding(Popups.Popup popup) { PopupFinishHiding?.Invoke(popup); }

        /// <summary>
        /// Raises PopupShowed, then logs a "Popup Showed" analytics Event built the same way as the
        /// screen one.
        /// </summary>
        public static void OnPopupShowed(string name)
        {
            PopupShowed?.Invoke(name);
            OnAnalyticsRequest(new Event { name = "Popup Showed", description = name, parameters = { new EventParameter { name = "name", value = name } } });
        }

        /// <summary>
        /// Popup hiding is logged too, as "Popup Hidden", after PopupHidden is raised.
        /// </summary>
        public static void OnPopupHidden(string name)
        {
            PopupHidden?.Invoke(name);
            OnAnalyticsRequest(new Event { name = "Popup Hidden", description = name, parameters = { new EventParameter { name = "name", value = name } } });
        }

        #endregion

        #region Media

        /// <summary>
        /// Media raises these right after it opens the matching page.
        /// </summary>
        public static event Action FacebookOpened;
        public static event Action InstagramOpened;
        public static event Action TwitterOpened;

        public static void OnFacebookOpened() { FacebookOpened?.Invoke(); }
        public static void OnInstagramOpened() { InstagramOpened?.Invoke(); }
        public static void OnTwitterOpened() { TwitterOpened?.Invoke(); }

        #endregion
    }
}
