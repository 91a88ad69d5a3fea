/*
 * Plays the game's sound effects and loops in response to events. Initialize subscribes the
 * handlers, and from then on each event plays a reference configured in SettingsManager.sound.
 * Most handlers fire one-shot sounds. A few static nodes hold looping sounds that must be faded,
 * replaced or destroyed: the city ambience pair that crossfades around the Store state, the bike
 * move, roll and boost loops, and the gift blowing loop. The move and roll loops hand over through
 * a shared lastSwitchDelay countdown, and a self-rescheduling DOTween sequence with id "Clank"
 * repeats the bike clank until a later event kills it.
 */
using DG.Tweening;
using Telretor.Application.Components;
using Telretor.Application.Entities;
using Telretor.Application.Screens;
using Telretor.Audio.Entities;
using Telretor.Components;
using Telretor.Scenes.Game.Entities;
using UnityEngine;

namespace Telretor.Application.Managers
{
    public static class SoundManager
    {
        #region Properties

        /// <summary>
        /// cityDefault is the looping ambience started at launch or when sound is re-enabled.
        /// cityStore exists only while the Store ambience plays and is nulled once its fade-out
        /// finishes.
        /// </summary>
        static Node cityDefault;
        static Node cityStore;
        /// <summary>
        /// Holds the looping gift blowing sound from OnGiftBoxOpenStart until OnGiftBoxOpenFinish
        /// destroys it.
        /// </summary>
        static Node giftBlowTexture;

        /// <summary>
        /// Countdown from inOutTime to 0, restarted by each move or stop switch. A new move or roll
        /// loop starts at volume fraction lastSwitchDelay / inOutTime, so a switch soon after
        /// another starts near full volume instead of fading in from silence.
        /// </summary>
        static float lastSwitchDelay = 0f;
        /// <summary>
        /// Flips counted in the current jump; it is reset when a fall starts and raises the flip
        /// sound's pitch.
        /// </summary>
        static float flipCount = 0f;

        /// <summary>
        /// True from a start-move until a stop-move. It decides whether landing resumes the move
        /// loop or the roll loop, and whether finishing needs a stop.
        /// </summary>
        static bool isPlayerMoved = false;

        /// <summary>
        /// Last box-hit sound, kept so a new one normally starts only after it has stopped playing.
        /// </summary>
        static Telretor.Audio.Entities.Sound boxTriggeredSound;

        #region BikeMove

        static Node moveTexture = null;
        static Node rollTexture = null;
        static Node boostTexture = null;

        /// <summary>
        /// Clamped to float.Epsilon so the divisions by inOutTime in StartMoveTexture and
        /// StartRollTexture never divide by zero when the setting is 0.
        /// </summary>
        static float inOutTime => Mathf.Max(SettingsManager.sound.playerTextureInOutTime, float.Epsilon);

        #endregion

        #region Scrollbar

        static float scrollbarPitchMin => SettingsManager.sound.scrollbarPitchMin;
        static float scrollbarPitchMax => SettingsManager.sound.scrollbarPitchMax;

        #endregion

        #endregion

        #region Methods

        public static void Initialize()
        {
            Subscribe();
        }

        #region Subscribe

        static void Subscribe()
        {
            Telretor.Events.ApplicationStarted += OnApplicationStarted;
            Events.SensitivityScrollbarValueChanged += OnSensitivityScrollbarValueChanged;
            Telretor.Events.ScreenStartShowing += OnScreenStartShowing;
            Telretor.Events.ScreenStartHiding += OnScreenStartHiding;

            Events.DefaultButtonPointerDown += OnDefaultButtonPointerDown;
            Events.DefaultButtonPointerUp += OnDefaultButtonPointerUp;

            Events.ToggleSwitchedOn += OnToggleSwitchedOn;
            Events.ToggleSwitchedOff += OnToggleSwitchedOff;
            Events.UpgradeBought += OnUpgradeBought;
            Events.DeniedPurchase += OnDeniedPurchase;

            Events.LoseState += OnLoseState;
            Events.CompleteState += OnCompleteState;
            Events.GameState += OnGameState;
            Events.StoreState += OnStoreState;
            Events.PauseState += OnPauseState;
            Events.StateChanged += OnStateChanged;

            Events.Reset += OnReset;
            Events.PlayerFallStarted += OnPlayerFallStarted;
            Events.PlayerCrashed += OnPlayerCrashed;
            Events.PlayerFlipped += OnPlayerFlipped;
            Events.PlayerPreFlipped += OnPlayerPreFlipped;
            Events.PlayerFirstWheelLanded += OnPlayerFirstWheelLanded;
            Events.PlayerStopMove += OnPlayerStopMove;
            Events.PlayerStartMove += OnPlayerStartMove;
            Events.PlayerFinished += OnPlayerFinished;
            Events.PlayerCoinCollected += OnPlayerCoinCollected;
            Events.PlayerCollidedWithBox += OnPlayerCollidedWithBox;
            Events.PlayerPerfectParticlesStart += OnPlayerPerfectParticlesStart;
            Events.PlayerPerfectParticlesEnd += OnPlayerPerfectParticlesEnd;
            Events.BotCollidedWithPlayer += OnBotCollidedWithPlayer;

            Events.StoreBikeSold += OnStoreBikeSold;
            Events.StoreBikeBought += OnStoreBikeBought;
            Events.StoreBikeSocialUnlock += OnStoreBikeSocialUnlock;
            Events.StoreCellViewSelected += OnStoreCellViewSelected;
            Events.StoreCellUnlocked += OnStoreCellUnlocked;

            Events.BikeUnlockAnimationStart += OnBikeUnlockAnimationStart;
            Events.BikeUnlockAnimationSkinShowed += OnBikeUnlockAnimationSkinShowed;
            Events.BikeUnlockAnimationBlackSkinChanged += OnBikeUnlockAnimationBlackSkinChanged;
            Events.BikeUnlockAnimationEnd += OnBikeUnlockAnimationEnd;

            Events.MissionProgressbarStarted += OnMissionProgressbarStarted;
            Events.MissionComplete += OnMissionComplete;

            Events.CoinToCounterStart += OnCoinToCounterStart;
            Events.CoinToCounterFinish += OnCoinToCounterFinish;
            Events.GemsToCounterStart += OnGemsToCounterStart;
            Events.GemsToCounterFinish += OnGemsToCounterFinish;

            Telretor.Events.SoundEnabled += OnSoundEnabled;

            Events.PlayerGiftBoxCollected += OnGiftBoxCollect;
            Events.GiftBoxFirstFall += OnGiftBoxFirstFall;
            Events.GiftBoxJump += OnGiftBoxJump;
            Events.GiftBoxLand += OnGiftBoxLand;
            Events.GiftBoxOpenStart += OnGiftBoxOpenStart;
            Events.GiftBoxOpenFinish += OnGiftBoxOpenFinish;
        }

        #endregion

        /// <summary>
        /// Clearing the countdown makes the next move or roll loop fade in from silence. Clearing
        /// isPlayerMoved makes a later finish or landing treat the bike as not moving.
        /// </summary>
        static void OnReset()
        {
            lastSwitchDelay = 0f;
            isPlayerMoved = false;
        }

        #region Gameplay

        public static void OnApplicationStarted()
        {
            cityDefault = Sound.Play(SettingsManager.sound.city, true);
        }

        public static void OnSoundEnabled()
        {
            cityDefault = Sound.Play(SettingsManager.sound.city, true);
        }

        /// <summary>
        /// Runs after StatesManager has already stored previousState. Leaving Store raises the
        /// default ambience back to its configured volume and fades the store ambience to 0, then
        /// stops it and clears the field so OnStoreState can start a fresh one.
        /// </summary>
        public static void OnStateChanged()
        {
            if (StatesManager.previousState == StatesManager.State.Store)
            {
                cityDefault?.Sequence(cityDefault.Volume(1, SettingsManager.sound.city.volume));
                cityStore?.Sequence(cityStore.Volume(1, 0), cityStore.Finish(() => { cityStore.Stop(); cityStore = null; }));
            }
        }

        static void OnStoreState()
        {
            // Fades the default ambience to 0 without stopping it, so OnStateChanged can raise it
            // again later.
            cityDefault?.Sequence(cityDefault.Volume(1, 0));

            cityStore = Sound.Play(SettingsManager.sound.storeCity, true);
            // The store ambience starts silent and rises to 1, so it does not cut in abruptly.
            cityStore?.SetVolume(0);
            cityStore?.Sequence(cityStore.Volume(1, 1));
        }

        static void OnPauseState()
        {
            // The move and roll loops fade out over inOutTime, while the boost loop is destroyed
            // at once.
            StopRollTexture();
            StopMoveTexture();
            StopBoostTexture();
        }

        static void OnLoseState()
        {
            Sound.Play(SettingsManager.sound.lose);
        }

        static void OnCompleteState()
        {
            // Coming back from Prepare is not a new completion, so the win sound is skipped;
            // OnGameState applies the same rule to the game sound.
            if (StatesManager.previousState != StatesManager.State.Prepare)
                Sound.Play(SettingsManager.sound.win);
        }

        static void OnGameState()
        {
            if (StatesManager.previousState != StatesManager.State.Prepare)
                Sound.Play(SettingsManager.sound.game);
        }

        #endregion

        #region Interface

        static void OnSensitivityScrollbarValueChanged(float value)
        {
            // Mathf.Lerp clamps value to 0..1. With bounds 0.8 and 1.2, a value of 0.5 plays at
            // pitch 1.0, and any value above 1 stays at 1.2.
            float pitch = Mathf.Lerp(scrollbarPitchMin, scrollbarPitchMax, value);
            Sound.Play(SettingsManager.sound.scrollbarSound, pitch);
        }

        static void OnScreenStartShowing(Telretor.Screens.Screen screen)
        {
            // Only the Settings screen has a show sound; any other screen falls through the switch
            // silently.
            switch (screen)
            {
                case Screens.Settings screenSettings:
                    Sound.Play(SettingsManager.sound.settingsScreenStartShowing);
                    break;
            }
        }

        static void OnScreenStartHiding(Telretor.Screens.Screen screen)
        {
            switch (screen)
            {
                case Screens.Settings screenSettings:
                    Sound.Play(SettingsManager.sound.settingsScreenStartHidding);
                    break;
            }
        }

        static void OnDefaultButtonPointerDown()
        {
            Sound.Play(SettingsManager.sound.defaultButtonDown);
        }

        static void OnDefaultButtonPointerUp()
        {
            Sound.Play(SettingsManager.sound.defaultButtonUp);
        }

        static void OnToggleSwitchedOn()
        {
            Sound.Play(SettingsManager.sound.toggleOn);
        }

        static void OnToggleSwitchedOff()
        {
            Sound.Play(SettingsManager.sound.toggleOff);
        }

        static void OnUpgradeBought()
        {
            Sound.Play(SettingsManager.sound.upgradeBought);
        }

        static void OnDeniedPurchase()
        {
            Sound.Play(SettingsManager.sound.deniedPurchase);
        }

        public static void OnMissionProgressbarStarted(float value)
        {
            // Pitch is the inverse of value: 2 plays at half pitch and 0.5 at double pitch.
            Sound.Play(SettingsManager.sound.progressBarTexture)?.SetPitch(1f / value);
        }

        public static void OnMissionComplete()
        {
            Sound.Play(SettingsManager.sound.missionComplete);
        }

        public static void OnCoinToCounterStart()
        {
            Sound.Play(SettingsManager.sound.coinFlyStart);
        }

        public static void OnCoinToCounterFinish()
        {
            Sound.Play(SettingsManager.sound.coinFlyFinish);
        }

        public static void OnGemsToCounterStart()
        {
            Sound.Play(SettingsManager.sound.gemFlyStart);
        }

        public static void OnGemsToCounterFinish()
        {
            Sound.Play(SettingsManager.sound.gemFlyFinish);
        }

        public static void OnGiftBoxCollect()
        {
            Sound.Play(SettingsManager.sound.giftCollect);
        }

        public static void OnGiftBoxFirstFall()
        {
            Sound.Play(SettingsManager.sound.giftFirstFall);
        }

        public static void OnGiftBoxJump()
        {
            Sound.Play(SettingsManager.sound.giftJump);
        }

        public static void OnGiftBoxLand()
        {
            Sound.Play(SettingsManager.sound.giftLand);
        }

        public static void OnGiftBoxOpenStart()
        {
            giftBlowTexture = Sound.Play(SettingsManager.sound.giftBlowing);
        }

        public static void OnGiftBoxOpenFinish()
        {
            // Ends the blowing loop before the explosion sound plays.
            giftBlowTexture?.Destroy();
            Sound.Play(SettingsManager.sound.giftExplode);
        }

        #endregion

        #region Player

        #region Move

        /// <summary>
        /// A crash cuts everything at once. The clank loop is killed, the move and roll nodes are
        /// destroyed and nulled instead of fading out, and the boost loop is dropped too. The voice
        /// line plays only with the configured probability.
        /// </summary>
        public static void OnPlayerCrashed()
        {
            Sound.Play(SettingsManager.sound.playerCrashed.Random());

            if (Math.Probably(SettingsManager.sound.playerCrashedVoiceProbability))
                Sound.Play(SettingsManager.sound.playerCrashedVoices.Random());

            DOTween.Kill("Clank");

            moveTexture?.Destroy();
            moveTexture = null;
            rollTexture?.Destroy();
            rollTexture = null;
            StopBoostTexture();
        }

        public static void OnPlayerFallStarted()
        {
            // Only during Game. It resets the flip counter for the new jump, fades out the ground
            // loops and starts the clank loop.
            if (StatesManager.currentState == StatesManager.State.Game)
            {
                flipCount = 0f;

                StopMoveTexture();
                StopRollTexture();

                BikeClank();

                Sound.Play(SettingsManager.sound.playerStartJump);

                if (Math.Probably(SettingsManager.sound.playerJumpVoiceProbability))
                    switch (PlayerManager.player.GetRearPoint().GetLastTrampolineType())
                    {
                        case Trampoline.Type.Low: Sound.Play(SettingsManager.sound.playerJumpVoicesLow.Random()); break;
                        case Trampoline.Type.Middle: Sound.Play(SettingsManager.sound.playerJumpVoicesMiddle.Random()); break;
                        case Trampoline.Type.Hight: Sound.Play(SettingsManager.sound.playerJumpVoicesHight.Random()); break;
                    }
            }
        }

        public static void OnBotCollidedWithPlayer(bool crash)
        {
            if (crash)
                Sound.Play(SettingsManager.sound.playerBotCrashed.Random());
            else
                Sound.Play(SettingsManager.sound.playerCollidedWithBot.Random());
        }

        #region Finished

        public static void OnPlayerFinished()
        {
            // Stops only when still moving, so a finish after a stop does not play the stop sound
            // and start the clank a second time.
            if (isPlayerMoved) PlayerStopMove();
        }

        #endregion

        #region Flip

        public static void OnPlayerFlipped()
        {
            // Pitch grows linearly with flips in this jump. With base pitch 1 and boost 0.1, the
            // first flip plays at 1.0 and the third at 1.2. The counter is raised after playing,
            // so the first flip uses the base pitch.
            Sound.Play(SettingsManager.sound.playerFlipped)?.SetPitch(SettingsManager.sound.playerFlipped.pitch + flipCount * SettingsManager.sound.playerFlipPitchBoost);

            flipCount++;
        }

        public static void OnPlayerPreFlipped()
        {
            Sound.Play(SettingsManager.sound.playerPreFlipped);
        }

        #endregion

        #region Landing

        public static void OnPlayerFirstWheelLanded()
        {
            if (StatesManager.currentState == StatesManager.State.Game)
            {
                Sound.Play(SettingsManager.sound.playerLanded.Random());

                if (Math.Probably(SettingsManager.sound.playerLandedVoiceProbability))
                    Sound.Play(SettingsManager.sound.playerLandedVoices.Random());

                // A landing while moving kills the clank loop started at takeoff and resumes the
                // move loop. Otherwise the roll loop starts and the clank keeps repeating.
                if (isPlayerMoved)
                {
                    DOTween.Kill("Clank");

                    StartMoveTexture();
                }
                else
                    StartRollTexture();
            }
        }

        #endregion

        #region Coin

        public static void OnPlayerCoinCollected()
        {
            Sound.Play(SettingsManager.sound.playerCoinCollected.Random());
        }

        #endregion

        #region Box

        public static void OnPlayerCollidedWithBox()
        {
            // Returning early on an empty bank keeps Random() from ever being called on it.
            if (SettingsManager.sound.playerBoxTriggered.Length == 0)
                return;

            bool boxSoundIsEmpty = boxTriggeredSound == null || !boxTriggeredSound.source.isPlaying;
            bool boxSoundByChance = Math.Probably(SettingsManager.sound.playerBoxTriggeredSoundRate);

            // A new hit sound starts if none exists, if the last one has stopped, or else with
            // probability playerBoxTriggeredSoundRate, so rapid hits do not stack one sound per
            // box.
            if (boxSoundIsEmpty || boxSoundByChance)
                boxTriggeredSound = Sound.Play(SettingsManager.sound.playerBoxTriggered.Random()) as Telretor.Audio.Entities.Sound;
        }

        #endregion

        #region Boost

        public static void OnPlayerPerfectParticlesStart()
        {
            // Drops any boost loop still playing, so a restarted effect never leaves two loops
            // running.
            StopBoostTexture();

            Sound.Play(SettingsManager.sound.playerBoostStart);
            boostTexture = Sound.Play(SettingsManager.sound.playerBoostTexture, true);
        }

        public static void OnPlayerPerfectParticlesEnd()
        {
            // The end sound plays only during Game, but the loop is stopped in any state.
            if (StatesManager.currentState == StatesManager.State.Game)
                Sound.Play(SettingsManager.sound.playerBoostEnd);

            StopBoostTexture();
        }

        #endregion

        #region Start move

        public static void OnPlayerStartMove()
        {
            // Only in Game: marks the bike as moving, kills the clank loop, fades the move loop in
            // and the roll loop out, then restarts the countdown. StartMoveTexture reads
            // lastSwitchDelay before StartLastSwitchTimer resets it.
            if (StatesManager.currentState == StatesManager.State.Game)
            {
                Sound.Play(SettingsManager.sound.playerStartMove);

                isPlayerMoved = true;

                DOTween.Kill("Clank");

                StartMoveTexture();
                StopRollTexture();
                StartLastSwitchTimer();
            }
        }

        #endregion

        #region Stop move

        public static void OnPlayerStopMove()
        {
            PlayerStopMove();
        }

        #endregion

        /// <summary>
        /// Mirror of the start, but with no state check. It plays the stop sound, swaps the move
        /// loop for the roll loop, stops the boost loop, restarts the countdown and starts the
        /// clank loop.
        /// </summary>
        static void PlayerStopMove()
        {
            Sound.Play(SettingsManager.sound.playerStopMove);

            isPlayerMoved = false;

            StartRollTexture();
            StopMoveTexture();
            StopBoostTexture();
            StartLastSwitchTimer();
            BikeClank();
        }

        #endregion

        /// <summary>
        /// Replaces any current move node with a new looping one. It starts at the reference volume
        /// scaled by lastSwitchDelay / inOutTime, so with inOutTime 0.4 and 0.3 left on the
        /// countdown it starts at 75%, then moves to the full reference volume over inOutTime.
        /// </summary>
        static void StartMoveTexture()
        {
            Audio.Reference moveTextureRef = SettingsManager.sound.playerBikeMoveTexture;

            if (moveTexture != null)
                moveTexture.Destroy();

            moveTexture = Sound.Play(moveTextureRef, true);
            moveTexture?.SetVolume(moveTextureRef.volume * (lastSwitchDelay / inOutTime));
            moveTexture?.Sequence(moveTexture.Volume(inOutTime, moveTextureRef.volume));
            // After the fade-in, volume follows Time.timeScale and pitch follows speed. With
            // reference pitch 0.2 and boosted speed factor 1, the pitch is 0.9 + 0.2 = 1.1.
            moveTexture?.Sequence(moveTexture.Finish(() =>
            {
                moveTexture.SetVolume(moveTextureRef.volume * Time.timeScale);
                moveTexture.SetPitch(0.9f + moveTextureRef.pitch * PlayerManager.player.GetBoostedSpeedFactor());
            }), moveTexture.Loops());
        }

        /// <summary>
        /// Same fade-in as StartMoveTexture. Once it ends, the roll loop's volume follows the
        /// boosted speed factor instead of the time scale, and its pitch is left as is.
        /// </summary>
        static void StartRollTexture()
        {
            Audio.Reference rollTextureRef = SettingsManager.sound.playerBikeRollTexture;

            if (rollTexture != null)
                rollTexture.Destroy();

            rollTexture = Sound.Play(rollTextureRef, true);
            rollTexture?.SetVolume(rollTextureRef.volume * (lastSwitchDelay / inOutTime));
            rollTexture?.Sequence(rollTexture.Volume(inOutTime, rollTextureRef.volume));
            rollTexture?.Sequence(rollTexture.Finish(() =>
            {
                rollTexture.SetVolume(rollTextureRef.volume * PlayerManager.player.GetBoostedSpeedFactor());
            }), rollTexture.Loops());
        }

        static void StopBoostTexture()
        {
            boostTexture?.Destroy();
            boostTexture = null;
        }

        static void StopMoveTexture()
        {
            // Stopping pending tweens first keeps an unfinished fade-in or its finish callback
            // from overriding the fade to 0; the node is destroyed once that fade ends.
            moveTexture?.StopTweens();
            moveTexture?.Sequence(moveTexture.Volume(inOutTime, 0),
                                  moveTexture.Finish(() => { moveTexture?.Destroy(); }));
        }

        static void StopRollTexture()
        {
            rollTexture?.StopTweens();
            rollTexture?.Sequence(rollTexture.Volume(inOutTime, 0),
                                  rollTexture.Finish(() => { rollTexture?.Destroy(); }));
        }

        static void StartLastSwitchTimer()
        {
            // Restarts the countdown at inOutTime and tweens lastSwitchDelay down to 0 over the
            // same time.
            lastSwitchDelay = inOutTime;

            DOTween.To(v => { lastSwitchDelay = v; }, lastSwitchDelay, 0, inOutTime);
        }

        /// <summary>
        /// Plays a clank (only in Game), then schedules the next one after playerStartClankDelay
        /// divided by the speed factor clamped to (0, 1]. A delay of 0.2 at factor 0.5 waits 0.4 s,
        /// and a factor of 0 becomes float.Epsilon, giving a very long wait. The callback calls
        /// BikeClank again, so it repeats until a crash, a landing while moving or a start-move
        /// kills "Clank".
        /// </summary>
        static void BikeClank()
        {
            if (StatesManager.currentState == StatesManager.State.Game)
                Sound.Play(SettingsManager.sound.playerBikeClank.Random());

            DOTween.Kill("Clank");

            float factor = Mathf.Clamp(PlayerManager.player.GetSpeedFactor(), float.Epsilon, 1);
            float delay = SettingsManager.sound.playerStartClankDelay / factor;

            DOTween.Sequence().
                    AppendInterval(delay).
                    AppendCallback(() => BikeClank()).
                    SetId("Clank");
        }

        #endregion
        #region Store

        static void OnStoreBikeSold(int cellIndex)
        {
            Sound.Play(SettingsManager.sound.storeBikeSold);
        }

        static void OnStoreBikeBought(int cellIndex)
        {
            Sound.Play(SettingsManager.sound.storeBikeBought);
        }

        /// <summary>
        /// A social unlock reuses the bike-bought sound.
        /// </summary>
        static void OnStoreBikeSocialUnlock(int cellIndex)
        {
            Sound.Play(SettingsManager.sound.storeBikeBought);
        }

        static void OnStoreCellViewSelected(int cellIndex)
        {
            Sound.Play(SettingsManager.sound.storeCellSelected);
        }

        static void OnStoreCellUnlocked(int cellIndex)
        {
            Sound.Play(SettingsManager.sound.storeCellUnlocked);
        }

        #endregion
        #region BikeUnlockAnimation

        static void OnBikeUnlockAnimationStart()
        {
            Sound.Play(SettingsManager.sound.storeUnlockAnimationStart);
        }

        static void OnBikeUnlockAnimationSkinShowed()
        {
            Sound.Play(SettingsManager.sound.storeUnlockAnimationSkinShowed);
        }

        static void OnBikeUnlockAnimationBlackSkinChanged()
        {
            // This is the only unlock sound drawn from a bank, so it alone is guarded against an
            // empty one before Random().
            if (SettingsManager.sound.storeUnlockAnimationBlackSkinChanged.Length > 0)
                Sound.Play(SettingsManager.sound.storeUnlockAnimationBlackSkinChanged.Random());
        }

        static void OnBikeUnlockAnimationEnd()
        {
            Sound.Play(SettingsManager.sound.storeUnlockAnimationEnd);
        }

        #endregion

        #endregion
    }
}
