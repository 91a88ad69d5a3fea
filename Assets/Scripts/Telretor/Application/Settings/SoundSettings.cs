/*
 * Unity asset, created from the Telretor/Application/SoundSettings create menu, that holds sound
 * references and tuning values grouped by inspector headers. The groups are UI, scrollbar,
 * settings, buttons, game states, store, player, player voices, ambient and gift. It contains no
 * logic: other code reads these fields directly. Fields declared as arrays hold sets of
 * alternative sounds for one event.
 */
namespace Telretor.Application.Settings
{
    using Telretor.Audio;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Telretor/Application/SoundSettings")]
    public class SoundSettings : ScriptableObject
    {
        [Header("UI")]
        public Reference progressBarTexture;
        public Reference missionComplete;

        public Reference coinFlyStart;
        public Reference coinFlyFinish;
        public Reference gemFlyStart;
        public Reference gemFlyFinish;

        [Header("Sensitivity scrollbar")]
        public Reference scrollbarSound;
        /// <summary>
        /// The scrollbar uses a step count and a pitch range given by the min and max fields.
        /// Nothing here enforces a positive step count or a min no greater than the max.
        /// </summary>
        public int scrollbarSteps;
        public float scrollbarPitchMin;
        public float scrollbarPitchMax;

        [Header("Settings")]
        public Reference settingsScreenStartShowing;
        public Reference settingsScreenStartHidding;

        [Header("Buttons")]
        public Reference defaultButtonDown;
        public Reference defaultButtonUp;
        public Reference toggleOn;
        public Reference toggleOff;
        public Reference upgradeBought;

        public Reference deniedPurchase;

        [Header("GameStates")]
        public Reference lose;
        public Reference win;
        public Reference game;

        [Header("Store")]
        public Reference storeBikeSold;
        public Reference storeBikeBought;
        public Reference storeCellSelected;
        public Reference storeCellUnlocked;
        public Reference storeUnlockAnimationStart;
        /// <summary>
        /// An array of references for the skin-change moment of the store unlock animation.
        /// </summary>
        public Reference[] storeUnlockAnimationBlackSkinChanged;
        public Reference storeUnlockAnimationSkinShowed;
        public Reference storeUnlockAnimationEnd;

        [Header("Player")]
        public float playerStartClankDelay;
        public float playerTextureInOutTime;
        public float playerFlipPitchBoost;
        [Space]
        public Reference playerStartMove;
        public Reference playerStopMove;
        public Reference playerStartJump;
        /// <summary>
        /// The player event fields declared as arrays each hold several alternative sounds rather
        /// than a single clip.
        /// </summary>
        public Reference[] playerBikeClank;
        public Reference[] playerLanded;
        public Reference[] playerCrashed;
        public Reference[] playerCollidedWithBot;
        public Reference[] playerBotCrashed;
        public Reference playerPreFlipped;
        public Reference playerFlipped;
        public Reference playerBoostStart;
        public Reference playerBoostTexture;
        public Reference playerBoostEnd;
        [Space]
        public Reference playerBikeMoveTexture;
        public Reference playerBikeRollTexture;
        public Reference playerBikeTurnTexture;
        [Space]
        public Reference[] playerCoinCollected;
        public Reference[] playerBoxTriggered;
        /// <summary>
        /// Range limits the inspector slider to 0–100, but assignments made from code are not
        /// clamped.
        /// </summary>
        [Range (0, 100)]
        public int playerBoxTriggeredSoundRate;

        [Header ("Player voices")]
        [Range (0, 100)]
        public int playerJumpVoiceProbability;
        public Reference[] playerJumpVoicesLow;
        public Reference[] playerJumpVoicesMiddle;
        public Reference[] playerJumpVoicesHight;
        [Range (0, 100)]
        public int playerLandedVoiceProbability;
        public Reference[] playerLandedVoices;
        [Range (0, 100)]
        public int playerCrashedVoiceProbability;
        public Reference[] playerCrashedVoices;

        /// <summary>
        /// Two ambient references: the city sound and a separate one for the store.
        /// </summary>
        [Header("Ambient")]
        public Reference city;
        public Reference storeCity;

        /// <summary>
        /// Gift sounds cover collecting, the first fall, jumping, landing, blowing and exploding.
        /// </summary>
        [Header("Gift")]
        public Reference giftCollect;
        public Reference giftFirstFall;
        public Reference giftJump;
        public Reference giftLand;
        public Reference giftBlowing;
        public Reference giftExplode;
    }
}
