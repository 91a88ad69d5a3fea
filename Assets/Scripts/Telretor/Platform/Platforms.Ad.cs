/*
 * Runs every ad request in the game through one static class. It loads a saved Enabled/Disabled
 * state, picks a provider in Initialize, and turns game moments (application start, menu, game,
 * finish) into Show and Fetch calls, gated by Settings and by per-session counters. Show stores a
 * single pending callback in action. Provider outcomes come back through the subscribed Events
 * handlers, which update counters and timestamps, cancel the tagged wait and polling timers, and
 * pass into OnAdRequestFinished, which delivers results to that callback. Mediations and
 * Incentivized shows, and Promotion and Incentivized fetches, go ahead even when the state is
 * Disabled.
 */
using System;
using DG.Tweening;
using Telretor;
using Telretor.Managers;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Telretor.Platform
{
    public static class Ad
    {
        /// <summary>
        /// Starts as a None provider, so every Show, Fetch and availability call has a target
        /// before Initialize and when the configured provider has no case of its own.
        /// </summary>
        private static Provider provider = new None();
        
        /// <summary>
        /// The only pending caller callback; each Show(type, action) overwrites it, so a second
        /// Show before the first finishes takes over the delivery of results.
        /// </summary>
        private static Action<Result> action;
        /// <summary>
        /// Reset to Failed when a request starts and overwritten by a Succeed or Failed report, so
        /// on Hidden the callback learns whether the full-screen ad completed.
        /// </summary>
        private static Result latestResult;

        /// <summary>
        /// Read from storage key "states.ad" the first time the class is touched; a missing key
        /// gives 0, which is State.Enabled.
        /// </summary>
        public static State state = (State) StorageManager.GetInt("states.ad", 0);

        /// <summary>
        /// Uses the Counters layout to hold timestamps from Times.NowSeconds(); only interstitial
        /// is written and read here.
        /// </summary>
        public static Counters times;
        public static Counters counters;
        

        public enum State { Enabled, Disabled }
        public enum Type { None, Mediations, Promotion, Square, Banner, Interstitial, Incentivized, Video }
        /// <summary>
        /// None means no ad ran or nothing is reported; Showed and Hidden bracket a full-screen ad;
        /// Succeed and Failed report its outcome.
        /// </summary>
        public enum Result { None, Succeed, Failed, Showed, Hidden }
        
        /// <summary>
        /// Per-session tallies: interstitial counts finishes since the last interstitial,
        /// interstitialTotal counts every finish, promotion and banner act as 0/1 shown-once flags,
        /// and square counts finishes toward the square frequency.
        /// </summary>
        public struct Counters
        {
            public int interstitial;
            public int interstitialTotal;
            public int promotion;
            public int banner;
            public int square;            
        }        
        
        /// <summary>
        /// Must run before the ApplicationStarted event, because the handlers are attached only in
        /// Subscribe; it clears the shown-once flags and the interstitial counter for the session.
        /// </summary>
        public static void Initialize()
        {
            counters.interstitial = 0;
            counters.promotion = 0;
            counters.banner = 0;            

            // Heyzap and Applovin leave the current provider unchanged, so they keep the None
            // provider.
            switch (Settings.settings.provider)
            {
                case Provider.Type.Ironsource: provider = new Ironsource(); break;
                case Provider.Type.Heyzap: break;
                case Provider.Type.Applovin: break;
            }   
            
            Subscribe();
        }
        
        private static void Subscribe()
        {
            Events.ApplicationStarted += OnApplicationStarted;

            Events.AdShowed += OnAdShowed;
            Events.AdHidden += OnAdHidden;
            Events.AdSucceed += OnAdSucceed;
            Events.AdFailed += OnAdFailed;

            Events.AdEnabled += OnAdEnabled;
            Events.AdDisabled += OnAdDisabled;
            
            Events.PromotionShowed += OnPromotionShowed;
            Events.PromotionHidden += OnPromotionHidden;
            Events.PromotionFailed += OnPromotionFailed;

            Events.AdRequestStarted += OnAdRequestStarted;
            Events.AdRequestFinished += OnAdRequestFinished;
        }
        
        private static void Unsubscribe()
        {
            
        }

        /// <summary>
        /// On start, shows the promotion when it is set to Display, fetches a banner unless banners
        /// are off, shows it at once for OnApplicationStart if none has shown yet, and prefetches
        /// interstitial and incentivized ads set to OnAdvance.
        /// </summary>
        private static void OnApplicationStarted()
        {
            if (Settings.settings.promotion.display == Telretor.Settings.Settings.DisplaySettings.Display) Show(Type.Promotion);
            if (Settings.settings.banner.display != Telretor.Settings.Settings.BannerDisplaySettings.None) Fetch(Type.Banner);
            if (Settings.settings.banner.display == Telretor.Settings.Settings.BannerDisplaySettings.OnApplicationStart)
                if (counters.banner == 0) Show(Type.Banner);
            if (Settings.settings.interstitial.fetch == Telretor.Settings.Settings.FetchSettings.OnAdvance) Fetch(Type.Interstitial);
            if (Settings.settings.incentivized.fetch == Telretor.Settings.Settings.FetchSettings.OnAdvance) Fetch(Type.Incentivized);
        }

        #region State Handlers

        /// <summary>
        /// Replies None right away in both states, then shows the banner when it is set for the
        /// menu and none has shown yet this session.
        /// </summary>
        public static void OnMenu(Action<Result> action)
        {
            switch (state)
            {
                case State.Enabled:
                    action.Invoke(Result.None);

                    if (Settings.settings.banner.display == Telretor.Settings.Settings.BannerDisplaySettings.OnMenuState)
                        if (counters.banner == 0) Show(Type.Banner);
                        
                    break;
                case State.Disabled: action.Invoke(Result.None); break;
            }
        }
        
        /// <summary>
        /// Same as OnMenu, but for banners set to the game state.
        /// </summary>
        public static void OnGame(Action<Result> action)
        {
            switch (state)
            {
                case State.Enabled:
                    action.Invoke(Result.None);

                    if (Settings.settings.banner.display == Telretor.Settings.Settings.BannerDisplaySettings.OnGameState)
                        if (counters.banner == 0) Show(Type.Banner);
                        
                    break;
                case State.Disabled: action.Invoke(Result.None); break;
            }
        }

        /// <summary>
        /// Picks at most one ad per finish, in priority order square, promotion, interstitial; the
        /// callback gets None straight away unless a promotion or interstitial takes it over
        /// through Show.
        /// </summary>
        public static void OnFinish(Action<Result> action)
        {
            switch (state)
            {
                case State.Enabled:
                    if (Settings.settings.banner.display == Telretor.Settings.Settings.BannerDisplaySettings.OnFinishState)
                        if (counters.banner == 0) Show(Type.Banner);

                    // The square counter advances only while squares are set to Display, and
                    // OnAdShowed resets it to 0.
                    if (Settings.settings.square.display == Telretor.Settings.Settings.DisplaySettings.Display)
                    {
                        counters.square++;
                        // With frequency 3: the 2nd finish starts a fetch, and the 3rd fetches
                        // again and shows the square if it is loaded; if it is not loaded, each
                        // later finish keeps trying.
                        if (counters.square >= Settings.settings.square.frequency - 1)
                            Fetch(Type.Square);
                        if (counters.square >= Settings.settings.square.frequency)
                            if (Available(Type.Square))
                            {
                                // The square does not use the pending callback, so the caller is
                                // answered here before returning.
                                Show(Type.Square, 3, 2.8);
                                action.Invoke(Result.None);
                                return;
                            }
                    }

                    // counters.promotion becomes 1 in OnAdShowed, so a promotion shows on at most
                    // one finish per session.
                    if (Settings.settings.promotion.display == Telretor.Settings.Settings.DisplaySettings.Display)
                        if (counters.promotion == 0)
                            if (IsPromotionAvailable())
                            {
                                Show(Type.Promotion, action);
                                return;
                            }

                    if (Settings.settings.interstitial.display == Telretor.Settings.Settings.DisplaySettings.Display)
                    {
                        counters.interstitialTotal++;
                        counters.interstitial++;
                        // With skip 2, frequency 3 and time 30: finishes 1 and 2 are skipped
                        // (total not above 2); on finish 3 both counters are 3, so the
                        // interstitial shows if more than 30 have passed since times.interstitial.
                        if (counters.interstitialTotal > Settings.settings.interstitial.skip)
                            if (counters.interstitial >= Settings.settings.interstitial.frequency)
                                if (Times.NowSeconds() - times.interstitial > Settings.settings.interstitial.time)
                                {
                                    Show(Type.Interstitial, action);
                                    return;
                                }
                    }

                    // Reached when no ad was chosen; the caller still gets exactly one None.
                    action.Invoke(Result.None);

                    break;
                case State.Disabled: action.Invoke(Result.None); break;
            }
        }

        #endregion
        
        #region System Event Handlers
        
        /// <summary>
        /// Cancels the "ad.pause" watchdog for full-screen types, then records the show in the
        /// counters before reporting Showed.
        /// </summary>
        private static void OnAdShowed(Type type)
        {
            switch (type)
            {
                case Type.Promotion: 
                case Type.Interstitial:
                case Type.Video:
                case Type.Incentivized: DOTween.Kill("ad.pause"); break;
            }

            switch (type)
            {
                case Type.Promotion: counters.promotion = 1; break;
                case Type.Banner: counters.banner = 1; break;
                case Type.Square: counters.square = 0; break;
                // Resets the frequency count and starts the time gap used by OnFinish.
                case Type.Interstitial: counters.interstitial = 0; times.interstitial = Times.NowSeconds(); break;
                // A rewarded view also resets the interstitial frequency count.
                case Type.Incentivized: counters.interstitial = 0; break;
            }
            
            Events.OnAdRequestFinished(type, Result.Showed);
        }
        
        /// <summary>
        /// Reports Hidden before resuming the application for full-screen types.
        /// </summary>
        private static void OnAdHidden(Type type)
        {
            Events.OnAdRequestFinished(type, Result.Hidden);
            switch (type)
            {
                case Type.Promotion: 
                case Type.Interstitial:
                case Type.Video:
                case Type.Incentivized: Events.OnApplicationResumed(); break;
            }
        }
        
        /// <summary>
        /// A completed rewarded ad resets both the interstitial count and its timer, so the next
        /// interstitial waits the full frequency and time again.
        /// </summary>
        private static void OnAdSucceed(Type type)
        {
            Events.OnAdRequestFinished(type, Result.Succeed);

            if (type == Type.Incentivized)
            {
                counters.interstitial = 0;
                times.interstitial = Times.NowSeconds();
            }
        }
        
        private static void OnAdEnabled()
        {

        }
        
        /// <summary>
        /// Removes any visible banner when ads are turned off.
        /// </summary>
        private static void OnAdDisabled()
        {
            Hide(Type.Banner);            
        }
        
        private static void OnAdFailed(Type type)
        {
            Events.OnAdRequestFinished(type, Result.Failed);
        }     
        
        /// <summary>
        /// Promotions report through their own events; this maps them to the shared Promotion
        /// handlers and also pauses the application, passing the audio flag.
        /// </summary>
        private static void OnPromotionShowed(Boolean audio)
        {
            OnAdShowed(Type.Promotion);
            
            Events.OnApplicationPaused(audio);
        }
        
        private static void OnPromotionHidden()
        {
            OnAdHidden(Type.Promotion);
        }
        
        private static void OnPromotionFailed()
        {
            OnAdFailed(Type.Promotion);
        }
        
        /// <summary>
        /// Arms a watchdog for full-screen types: unless OnAdShowed kills "ad.pause" within 15, it
        /// reports Failed and then Hidden, so the caller is always answered.
        /// </summary>
        private static void OnAdRequestStarted(Type type)
        {
            latestResult = Result.Failed;
            
            switch (type)
            {
                case Type.Promotion: 
                case Type.Interstitial:
                case Type.Video:
                case Type.Incentivized:
                    Pause.Delay(15, "ad.pause", () =>
                    {
                        Events.OnAdFailed(type);
                        Events.OnAdHidden(type);
                    }); 
                    break;
            }
        }

        /// <summary>
        /// Delivers results to the pending callback, kills the interstitial, video and incentivized
        /// polling timers, and refetches interstitial or incentivized ads set to OnAdvance after
        /// each result for those types.
        /// </summary>
        private static void OnAdRequestFinished(Type type, Result result)
        {
            switch (type)
            {
                case Type.Promotion:
                    switch (result)
                    {
                        case Result.Failed:
                        case Result.Hidden:
                            // Terminal promotion results wait until the loading screen is hidden,
                            // then the callback is cleared so later events reach no one.
                            Events.OnLoadingHidden(() =>
                            {
                                action?.Invoke(result);
                                if (result == Result.Failed || result == Result.Hidden) action = null;
                            });
                            break;
                        // Showed and other non-terminal promotion results go straight through.
                        default: action?.Invoke(result); break;
                    }
                    
                    break;

                case Type.Interstitial: case Type.Video: case Type.Incentivized:
                    switch (result)
                    {
                        // Succeed and Failed are only recorded; they are delivered together with
                        // Hidden.
                        case Result.Succeed: case Result.Failed: latestResult = result; break;
                        case Result.Showed: action?.Invoke(result); break;
                        case Result.Hidden:
                            // A rewarded ad that finished gives the callback Succeed then Hidden;
                            // one that timed out or never reported success gives Failed then
                            // Hidden.
                            Events.OnLoadingHidden(() =>
                            {
                                action?.Invoke(latestResult);
                                action?.Invoke(result);
                                action = null;
                            });
                            break;
                    }
                
                    break;
            }
            
            // Ends any availability polling started by Show once the request reports anything.
            switch (type)
            {
                case Type.Promotion: 
                case Type.Interstitial:
                case Type.Video:
                case Type.Incentivized: 
                    DOTween.Kill("ad.interstitial.pause");
                    DOTween.Kill("ad.video.pause");
                    DOTween.Kill("ad.incentivized.pause");
                    break;
            }

            if (type == Type.Interstitial)
            {
                if (Settings.settings.interstitial.fetch == Telretor.Settings.Settings.FetchSettings.OnAdvance) FetchInterstitial();
            }

            if (type == Type.Incentivized)
            {
                if (Settings.settings.incentivized.fetch == Telretor.Settings.Settings.FetchSettings.OnAdvance) FetchIncentivized();
            }
        }           
            
        #endregion
        

        #region Native Show
        
        /// <summary>
        /// Overload used only for squares at a given position; it reports the request start and
        /// shows only while Enabled, and leaves the pending callback untouched.
        /// </summary>
        public static void Show(Type type, double x, double y)
        {            
            switch(state)
            {
                case State.Enabled: Events.OnAdRequestStarted(type); break;
                case State.Disabled: break;
            }
            
            switch (state)
            {
                case State.Enabled:
                    switch (type)
                    {
                        case Type.Square: ShowSquare(x, y); break;
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Stores the callback first, so even the offline and Disabled early exits answer through
        /// it.
        /// </summary>
        public static void Show(Type type, Action<Result> action = null)
        {
            Ad.action = action;

            // Offline requests end at once with Failed then Hidden, matching the shape of a failed
            // full-screen ad.
            switch (Internet.Status())
            {
                case Internet.Type.None:
                    action?.Invoke(Result.Failed);
                    action?.Invoke(Result.Hidden);
                    return;
            }
            
            // While Disabled, Promotion, Interstitial and Video answer None; Square and Banner do
            // nothing, and Mediations and Incentivized carry on below.
            switch (state)
            {
                case State.Disabled:
                    switch (type)
                    {
                        case Type.Promotion: 
                        case Type.Interstitial: 
                        case Type.Video:
                            action?.Invoke(Result.None); return;
                    }

                    break;
            }
            
            switch (state)
            {
                case State.Enabled:
                    switch (type)
                    {
                        #region ShowPromotion(), ShowSquare()
                        
                        // Shows the promotion if it is loaded; otherwise fetches it and checks
                        // every 15 until it is, and HidePromotion also stops that check.
                        case Type.Promotion:
                            if (IsPromotionAvailable()) ShowPromotion();
                            else
                            {
                                FetchPromotion();
                                Pause.Repeat(15, "ad.promotion.pause", () =>
                                {
                                    if (IsPromotionAvailable())
                                    {
                                        DOTween.Kill("ad.promotion.pause");
                                        ShowPromotion();
                                    }
                                }); 
                            }
                            break;
                        
                        case Type.Square: ShowSquare(); break;
                        
                        #endregion
                        
                        #region ShowBanner(), ShowInterstitial()

                        case Type.Banner: ShowBanner(); break;
                        // OnAdvance relies on a prefetched interstitial and answers None if none
                        // is ready; OnRequest puts up the loading screen and loads on demand.
                        case Type.Interstitial:
                            switch (Settings.settings.interstitial.fetch)
                            {
                                case Telretor.Settings.Settings.FetchSettings.OnAdvance:
                                    if (Available(type))
                                    {
                                        // The request start is reported before showing, so the
                                        // watchdog is armed.
                                        Events.OnAdRequestStarted(type);
                                        ShowInterstitial();
                                    }
                                    else action?.Invoke(Result.None);
                                    break;
                                case Telretor.Settings.Settings.FetchSettings.OnRequest:
                                    Events.OnLoadingShowed(() =>
                                    {
                                        Events.OnAdRequestStarted(type);
                                
                                        if (IsInterstitialAvailable())
                                        {
                                            ShowInterstitial();
                                        }
                                        else
                                        {
                                            FetchInterstitial();
                                            // Polling stops once the ad shows, or when
                                            // OnAdRequestFinished kills this tag after the
                                            // watchdog reports failure.
                                            Pause.Repeat(15, "ad.interstitial.pause", () =>
                                            {
                                                if (IsInterstitialAvailable())
                                                {
                                                    DOTween.Kill("ad.interstitial.pause");
                                                    ShowInterstitial();
                                                }
                                            }); 
                                        }
                                    }); 
                                    break;
                            }
                    
                            break;
                        
                        #endregion
                        
                        #region ShowVideo()
                        
                        // Always loads on demand behind the loading screen, with the same
                        // poll-and-watchdog pattern as the OnRequest interstitial.
                        case Type.Video:
                            Events.OnLoadingShowed(() =>
                            {
                                Events.OnAdRequestStarted(type);
                                
                                if (IsVideoAvailable())
                                {
                                    ShowVideo();
                                }
                                else
                                {
                                    FetchVideo();
                                    Pause.Repeat(15, "ad.video.pause", () =>
                                    {
                                        if (IsVideoAvailable())
                                        {
                                            DOTween.Kill("ad.video.pause");
                                            ShowVideo();
                                        }
                                    });
                                }
                            }); 
                            break;

                        #endregion
                    }

                    break;
            }
            
            // These cases sit outside the state check, so they run in both states.
            switch (type)
            {
                #region ShowMediations()
                
                case Type.Mediations:
                    ShowMediations();
                    break;
                
                #endregion

                #region ShowIncentivized()
                
                case Type.Incentivized:
                    Events.OnLoadingShowed(() =>
                    {
                        Events.OnAdRequestStarted(type);
                
                        if (IsIncentivizedAvailable())
                        {
                            ShowIncentivized();
                        }
                        else
                        {
                            FetchIncentivized();
                            Pause.Repeat(15, "ad.incentivized.pause", () =>
                            {
                                if (IsIncentivizedAvailable())
                                {
                                    DOTween.Kill("ad.incentivized.pause");
                                    ShowIncentivized();
                                }
                            }); 
                        }
                    }); 
                    break;

                #endregion
            }
        }
        
        /// <summary>
        /// Forwards to the provider whatever the state or connectivity; HidePromotion also stops
        /// promotion polling.
        /// </summary>
        public static void Hide(Type type, Action<Result> action = null)
        {
            switch (type)
            {
                case Type.Mediations: HideMediations(); break;
                case Type.Promotion: HidePromotion(); break;
                case Type.Square: HideSquare(); break;
                case Type.Banner: HideBanner(); break;
                case Type.Interstitial: HideInterstitial(); break;
                case Type.Incentivized: HideIncentivized(); break;
                case Type.Video: HideVideo(); break;
            }
        }

        /// <summary>
        /// Does nothing offline; Square, Banner, Interstitial and Video are fetched only while
        /// Enabled.
        /// </summary>
        public static void Fetch(Type type)
        {
            switch (Internet.Status())
            {
                case Internet.Type.None: return;
            }
            
            switch (state)
            {
                case State.Enabled:
                    switch (type)
                    {
                        case Type.Square: FetchSquare(); break;
                        case Type.Banner: FetchBanner(); break;
                        case Type.Interstitial: FetchInterstitial(); break;
                        case Type.Video: FetchVideo(); break;
                    }
                    
                    break;
            }
            
            // Promotion and Incentivized are fetched in both states.
            switch (type)
            {
                case Type.Promotion: FetchPromotion(); break;
                case Type.Incentivized: FetchIncentivized(); break;
            }
        }

        /// <summary>
        /// Asks the provider directly for each type, without the settings checks that
        /// IsIncentivizedAvailable and IsVideoAvailable apply; Type.None gives false.
        /// </summary>
        public static bool Available(Type type)
        {
            switch (type)
            {
                case Type.Mediations: return provider.IsMediationsAvailable();
                case Type.Promotion: return provider.IsPromotionAvailable();
                case Type.Square: return provider.IsSquareAvailable();
                case Type.Banner: return provider.IsBannerAvailable();
                case Type.Interstitial: return provider.IsInterstitialAvailable();
                case Type.Incentivized: return provider.IsIncentivizedAvailable();
                case Type.Video: return provider.IsVideoAvailable();
            }

            return false;
        }
        
        #endregion
        
        #region Available Request Method
        
        #region Show

        private static void ShowMediations()
        {
            provider.ShowMediations();
        }
        
        private static void ShowPromotion()
        {
            switch (Settings.settings.promotion.display)
            {
                case Telretor.Settings.Settings.DisplaySettings.Display: provider.ShowPromotion(); break;
            }
        }
        
        /// <summary>
        /// The x and y defaults of 0 apply when Show(Type.Square) is called without a position.
        /// </summary>
        private static void ShowSquare(double x = 0, double y = 0)
        {
            switch (Settings.settings.square.display)
            {
                case Telretor.Settings.Settings.DisplaySettings.Display: provider.ShowSquare(x, y); break;
            }
        }
        
        private static void ShowBanner()
        {
            // Any banner setting other than None allows the show, whichever moment it names.
            switch (Settings.settings.banner.display) { case Telretor.Settings.Settings.BannerDisplaySettings.None: break; default : provider.ShowBanner(); break; }
        }
        
        private static void ShowInterstitial()
        {
            switch (Settings.settings.interstitial.display)
            {
                case Telretor.Settings.Settings.DisplaySettings.Display: provider.ShowInterstitial(); break;
            }
        }

        private static void ShowIncentivized()
        {
            switch (Settings.settings.incentivized.display) { case Telretor.Settings.Settings.DisplaySettings.Display: provider.ShowIncentivized(); break; }
        }

        private static void ShowVideo()
        {
            switch (Settings.settings.incentivized.display) { case Telretor.Settings.Settings.DisplaySettings.Display: provider.ShowVideo(); break; }
        }
        
        #endregion
        
        #region Hide

        private static void HideMediations()
        {
            provider.HideMediations();
        }
        
        private static void HidePromotion()
        {
            provider.HidePromotion();
                
            DOTween.Kill("ad.promotion.pause");
        }

        private static void HideSquare()
        {
            provider.HideSquare();
        }        
        
        private static void HideBanner()
        {
            provider.HideBanner();
        }

        private static void HideInterstitial()
        {
            provider.HideInterstitial();
        }

        private static void HideIncentivized()
        {
            provider.HideIncentivized();
        }

        private static void HideVideo()
        {
            provider.HideVideo();
        }
        
        #endregion
        
        #region Fetch

        private static void FetchPromotion()
        {
            provider.FetchPromotion();
        }

        private static void FetchSquare()
        {
            provider.FetchSquare();
        }
        
        private static void FetchBanner()
        {
            provider.FetchBanner();
        }

        private static void FetchInterstitial()
        {
            provider.FetchInterstitial();
        }

        private static void FetchIncentivized()
        {
            provider.FetchIncentivized();
        }

        private static void FetchVideo()
        {
            provider.FetchVideo();
        }
        
        #endregion
        
        #region Available

        private static bool IsPromotionAvailable()
        {
            return provider.IsPromotionAvailable();
        }

        private static bool IsSquareAvailable()
        {
            return provider.IsSquareAvailable();
        }
        
        private static bool IsBannerAvailable()
        {
            return provider.IsBannerAvailable();
        }        

        private static bool IsInterstitialAvailable()
        {
            return provider.IsInterstitialAvailable();
        }

        /// <summary>
        /// Reports not available unless incentivized ads are set to Display, which keeps the
        /// polling loop in Show from ever showing one.
        /// </summary>
        private static bool IsIncentivizedAvailable()
        {
            if (Settings.settings.incentivized.display != Telretor.Settings.Settings.DisplaySettings.Display) return false;
            return provider.IsIncentivizedAvailable();
        }

        private static bool IsVideoAvailable()
        {
            if (Settings.settings.incentivized.display != Telretor.Settings.Settings.DisplaySettings.Display) return false;
            return provider.IsVideoAvailable();
        }
        
        #endregion
        
        #endregion
        
        #region Public State Methods

        /// <summary>
        /// Raises the enabled or disabled event and saves only when the state really changes; it
        /// returns the resulting state either way.
        /// </summary>
        public static State ChangeState(State state)
        {
            if (Ad.state != state)
            {
                Ad.state = state;
                
                switch(state)
                {
                    case State.Enabled: Events.OnAdEnabled(); break;
                    case State.Disabled: Events.OnAdDisabled(); break;
                }
                
                SaveState();
            }            
            return Ad.state;
        }

        /// <summary>
        /// Always flips, raises the matching event and saves.
        /// </summary>
        public static State ToggleState()
        {
            switch(state)
            {
                case State.Enabled: state = State.Disabled; Events.OnAdDisabled(); break;
                case State.Disabled: state = State.Enabled; Events.OnAdEnabled(); break;
            }
            
            SaveState();            
            return state;
        }

        #endregion
        
        #region Private Internal Methods

        /// <summary>
        /// Writes the state under the same key the state field reads at startup, then saves storage
        /// so it survives a restart.
        /// </summary>
        private static void SaveState()
        {
            StorageManager.SetInt("states.ad", (int) state);
            StorageManager.Save();
        }

        #endregion
    }
}
