/*
 * Connects the game's parts through static events: a sender calls an On method, which raises its
 * event to every handler subscribed at that moment, in subscription order. Managers subscribe from
 * their Initialize calls in Main, and Main raises Update each frame after loading, which drives
 * track generation. Since the events are static, a handler keeps its target object referenced
 * until it is removed, so components that subscribe must unsubscribe. A handler that throws stops
 * the handlers after it for that raise.
 */
using System;
using UnityEngine;
using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application
{
	/// <summary>
	/// Each On method uses the null-conditional invoke, so raising an event with no subscribers
	/// does nothing and needs no check by the caller.
	/// </summary>
	public static class Events
	{
		#region States

		public static event Action StateChanged;
		/// <summary>
		/// On Reset, CharactersManager empties its racer list and places the bots, CounterManager
		/// zeroes the race coins, and GenerationManager moves the cursor to zero and destroys the
		/// track items. Among these three, handlers run in the order Main initializes the managers:
		/// CounterManager, then CharactersManager, then GenerationManager.
		/// </summary>
		public static event Action Reset;
		public static event Action MenuState;
		public static event Action MenuTutorialState;
		/// <summary>
		/// CharactersManager adds the player to the racers on this event, so it must come after
		/// Reset, which empties the list; otherwise the player is missing from the places until the
		/// next GameState.
		/// </summary>
		public static event Action GameState;
		public static event Action Pause;
		public static event Action PauseState;
		public static event Action PrepareState;
		public static event Action Resume;
		public static event Action FinishState;
		public static event Action LoseState;
		public static event Action CompleteState;
		public static event Action StoreState;
		public static event Action SettingsState;
		public static event Action MissionsState;
		public static event Action GiftState;
		public static event Action ExchangeState;
		/// <summary>
		/// Main.Update raises this once per frame, and only after its loading steps are done.
		/// </summary>
		public static event Action Update;

		/// <summary>
		/// Every On method raises its event synchronously, so all handlers have finished when the
		/// call returns.
		/// </summary>
		public static void OnStateChanged() { StateChanged?.Invoke(); }
		public static void OnReset() { Reset?.Invoke(); }
		/// <summary>
		/// OnMenu raises MenuState and OnGame raises GameState; for these and several others the On
		/// name drops the State suffix of the event.
		/// </summary>
		public static void OnMenu() { MenuState?.Invoke(); }
		public static void OnMenuTutorialState() { MenuTutorialState?.Invoke(); }
		public static void OnGame() { GameState?.Invoke(); }
		/// <summary>
		/// Raises Pause and then PauseState, so every Pause handler runs before any PauseState
		/// handler.
		/// </summary>
		public static void OnPause() { Pause?.Invoke(); PauseState?.Invoke(); }
		public static void OnPrepareState() { PrepareState?.Invoke(); }
		public static void OnResume() { Resume?.Invoke(); }
		public static void OnFinish() { FinishState?.Invoke(); }
		public static void OnLose() { LoseState?.Invoke(); }
		public static void OnComplete() { CompleteState?.Invoke(); }
		public static void OnStore() { StoreState?.Invoke(); }
		public static void OnSettings() { SettingsState?.Invoke(); }
		public static void OnMissions() { MissionsState?.Invoke(); }
		public static void OnGift() { GiftState?.Invoke(); }
		public static void OnExchangeState() { ExchangeState?.Invoke(); }
		/// <summary>
		/// Gives a per-frame tick to static managers such as GenerationManager, which have no
		/// Update of their own.
		/// </summary>
		public static void OnUpdate() { Update?.Invoke(); }

		#endregion

		#region Control

		/// <summary>
		/// ControlManager sets its action flag true on PointerDown and false on PointerUp, so the
		/// flag reflects only the last of the two raised.
		/// </summary>
		public static event Action PointerDown;
		public static event Action PointerUp;
		/// <summary>
		/// Carries the Vector2 its sender passes as delta, unchanged.
		/// </summary>
		public static event Action<Vector2> PointerMove;
		/// <summary>
		/// ControlManager stores the lock in its interactions flag and passes it to a Control found
		/// in the scene, if one exists.
		/// </summary>
		public static event Action LockControlRequest;
		public static event Action UnlockControlRequest;

		/// <summary>
		/// ControlManager keeps no count of presses, so two PointerDowns followed by one PointerUp
		/// leave action false.
		/// </summary>
		public static void OnPointerDown() { PointerDown?.Invoke(); }
		public static void OnPointerUp() { PointerUp?.Invoke(); }
		public static void OnPointerMove(Vector2 delta) { PointerMove?.Invoke(delta); }
		/// <summary>
		/// ControlManager records the state even when no Control exists yet, so the state survives
		/// until a Control is present.
		/// </summary>
		public static void OnLockControlRequest() { LockControlRequest?.Invoke(); }
		public static void OnUnlockControlRequest() { UnlockControlRequest?.Invoke(); }

		#endregion

		#region Characters

		public static event Action PlayerStartMove;
		public static event Action PlayerStopMove;
		public static event Action PlayerSpeedUp;
		public static event Action PlayerSlowDown;
		public static event Action PlayerFallStarted;
		public static event Action PlayerFirstWheelLanded;
		/// <summary>
		/// Passes the landing's perfect flag and flip count exactly as given by the sender.
		/// </summary>
		public static event Action<bool, int> PlayerLanded;
		public static event Action PlayerPreFlipped;
		public static event Action PlayerFlipped;
		public static event Action PlayerBoosted;
		public static event Action PlayerPerfectParticlesStart;
		public static event Action PlayerPerfectParticlesEnd;
		public static event Action PlayerCoinCollected;
		public static event Action PlayerGiftBoxCollected;
		public static event Action PlayerCollidedWithBox;
		public static event Action PlayerCrashed;
		public static event Action PlayerFinished;
		/// <summary>
		/// CharactersManager answers by checking every racer and appending those in the Finish
		/// state that it has not yet listed, so the state must be set before this is raised. If two
		/// racers reach Finish between raises, they are recorded in the order of the racer list.
		/// </summary>
		public static event Action CharacterFinished;
		/// <summary>
		/// Carries one bool, named crash by its On method.
		/// </summary>
		public static event Action<bool> BotCollidedWithPlayer;
		public static event Action CameraResetRequest;

		public static void OnPlayerStartMove() { PlayerStartMove?.Invoke(); }
		public static void OnPlayerStopMove() { PlayerStopMove?.Invoke(); }
		public static void OnPlayerSpeedUp() { PlayerSpeedUp?.Invoke(); }
		public static void OnPlayerSlowDown() { PlayerSlowDown?.Invoke(); }
		public static void OnPlayerFallStarted() { PlayerFallStarted?.Invoke(); }
		public static void OnPlayerFirstWheelLanded() { PlayerFirstWheelLanded?.Invoke(); }
		/// <summary>
		/// Handlers get the values as passed; nothing here checks that flips is zero or more.
		/// </summary>
		public static void OnPlayerLanded(bool perfect, int flips) { PlayerLanded?.Invoke(perfect, flips); }
		public static void OnPlayerPreFlipped() { PlayerPreFlipped?.Invoke(); }
		public static void OnPlayerFlipped() { PlayerFlipped?.Invoke(); }
		public static void OnPlayerBoosted() { PlayerBoosted?.Invoke(); }
		public static void OnPlayerPerfectParticlesStart() { PlayerPerfectParticlesStart?.Invoke(); }
		public static void OnPlayerPerfectParticlesEnd() { PlayerPerfectParticlesEnd?.Invoke(); }
		public static void OnPlayerCoinCollected() { PlayerCoinCollected?.Invoke(); }
		public static void OnPlayerGiftBoxCollected() { PlayerGiftBoxCollected?.Invoke(); }
		public static void OnPlayerCollidedWithBox() { PlayerCollidedWithBox?.Invoke(); }
		public static void OnPlayerCrashed() { PlayerCrashed?.Invoke(); }
		/// <summary>
		/// PlayerFinished and CharacterFinished are separate events; raising one does not raise the
		/// other.
		/// </summary>
		public static void OnPlayerFinished() { PlayerFinished?.Invoke(); }
		public static void OnCharacterFinished() { CharacterFinished?.Invoke(); }
		public static void OnBotCollidedWithPlayer(bool crash) { BotCollidedWithPlayer?.Invoke(crash); }
		public static void OnCameraResetRequest() { CameraResetRequest?.Invoke(); }

		#endregion

		#region Level

		/// <summary>
		/// CounterManager handles this by raising the level on a succeeded race, counting the game,
		/// multiplying the race coins by the coin boost and saving, so
		/// LevelsManager.currentLevelSucceed must already hold this race's result.
		/// </summary>
		public static event Action LevelFinished;
		/// <summary>
		/// GenerationManager raises these three from Update: the generate and update requests
		/// together, generate first, while the cursor is within reach of the camera, and the clear
		/// request every frame.
		/// </summary>
		public static event Action GenerationGenerateRequest;
		public static event Action GenerationUpdateRequest;
		public static event Action GenerationClearRequest;

		/// <summary>
		/// Raised without arguments; CounterManager reads the outcome from LevelsManager rather
		/// than from the event.
		/// </summary>
		public static void OnLevelFinished() { LevelFinished?.Invoke(); }
		public static void OnGenerationGenerateRequest() { GenerationGenerateRequest?.Invoke(); }
		public static void OnGenerationUpdateRequest() { GenerationUpdateRequest?.Invoke(); }
		public static void OnGenerationClearRequest() { GenerationClearRequest?.Invoke(); }

		#endregion

		#region Currency

		/// <summary>
		/// These carry the change, not the new total: CounterManager.AddCoins(50) raises
		/// CoinsChanged(50) and RemoveCurrency(30) raises CoinsChanged(-30). The stored balance is
		/// updated before the raise, so handlers can read the new total from CounterManager.values.
		/// </summary>
		public static event Action<int> CoinsChanged;
		public static event Action<int> GemsChanged;
		public static event Action CoinCounterIncremented;
		public static event Action GemCounterIncremented;
		/// <summary>
		/// Carry the Node or screen position that the sender passes as the start point.
		/// </summary>
		public static event Action<Node> CoinsParticleNodeRequest;
		public static event Action<Node> GemsParticleNodeRequest;
		public static event Action<Vector2> GemsParticleRequest;
		public static event Action CoinToCounterStart;
		public static event Action CoinToCounterFinish;
		public static event Action GemsToCounterStart;
		public static event Action GemsToCounterFinish;
		public static event Action DeniedPurchase;
		public static event Action DeniedCoinsPurchase;
		public static event Action DeniedGemsPurchase;
		/// <summary>
		/// Carries the coin amount passed as neededCoins.
		/// </summary>
		public static event Action<int> ExchangeScreenRequest;

		/// <summary>
		/// For gems the same rule holds through AddGems and RemoveGems with GemsChanged.
		/// </summary>
		public static void OnCoinsChanged(int amount) { CoinsChanged?.Invoke(amount); }
		public static void OnGemsChanged(int amount) { GemsChanged?.Invoke(amount); }
		public static void OnCoinCounterIncremented() { CoinCounterIncremented?.Invoke(); }
		public static void OnGemCounterIncremented() { GemCounterIncremented?.Invoke(); }
		public static void OnCoinsParticleNodeRequest(Node startNode) { CoinsParticleNodeRequest?.Invoke(startNode); }
		public static void OnGemsParticleNodeRequest(Node startNode) { GemsParticleNodeRequest?.Invoke(startNode); }
		public static void OnGemsParticleRequest(Vector2 startPos) { GemsParticleRequest?.Invoke(startPos); }
		public static void OnCoinToCounterStart() { CoinToCounterStart?.Invoke(); }
		public static void OnCoinToCounterFinish() { CoinToCounterFinish?.Invoke(); }
		public static void OnGemsToCounterStart() { GemsToCounterStart?.Invoke(); }
		public static void OnGemsToCounterFinish() { GemsToCounterFinish?.Invoke(); }
		public static void OnDeniedPurchase() { DeniedPurchase?.Invoke(); }
		public static void OnDeniedCoinsPurchase() { DeniedCoinsPurchase?.Invoke(); }
		public static void OnDeniedGemsPurchase() { DeniedGemsPurchase?.Invoke(); }
		public static void OnExchangeScreenRequest(int neededCoins) { ExchangeScreenRequest?.Invoke(neededCoins); }

		#endregion

		#region Store

		/// <summary>
		/// Carries the Transform its sender passes as cameraTransform.
		/// </summary>
		public static event Action<Transform> StoreShowed;
		public static event Action StoreUpdateRequest;
		/// <summary>
		/// These store events carry the int passed as cellIndex by their On methods.
		/// </summary>
		public static event Action<int> StoreCellViewSelected;
		public static event Action<int> StoreCellInfoUpdateRequest;
		public static event Action<int> StoreCellUnlocked;
		public static event Action<int> StoreBikeBought;
		public static event Action<int> StoreBikeSold;
		public static event Action<int> StoreBikeSocialUnlock;
		public static event Action<int> StoreBikePresetAdded;
		public static event Action<int> StoreBikeForGameSelected;
		/// <summary>
		/// Carry an ItemsManager.BikeData or one of its Rarity values as given.
		/// </summary>
		public static event Action<ItemsManager.BikeData> StoreSetBikeRequest;
		public static event Action<ItemsManager.BikeData.Rarity> StoreTopTitleChanged;
		public static event Action<ItemsManager.BikeData.Rarity> StoreDownTitleChanged;
		public static event Action StoreElementClicked;
		public static event Action StorePageScrolled;
		public static event Action StoreBackButtonClicked;
		public static event Action BuyBikeButtonClicked;
		public static event Action BikeUnlockAnimationStart;
		public static event Action BikeUnlockAnimationBlackSkinChanged;
		public static event Action BikeUnlockAnimationSkinShowed;
		public static event Action BikeUnlockAnimationEnd;

		public static void OnStoreShowed(Transform cameraTransform) { StoreShowed?.Invoke(cameraTransform); }
		public static void OnStoreUpdateRequest() { StoreUpdateRequest?.Invoke(); }
		public static void OnStoreCellViewSelected(int cellIndex) { StoreCellViewSelected?.Invoke(cellIndex); }
		public static void OnStoreCellInfoUpdateRequest(int cellIndex) { StoreCellInfoUpdateRequest?.Invoke(cellIndex); }
		public static void OnStoreCellUnlocked(int cellIndex) { StoreCellUnlocked?.Invoke(cellIndex); }
		public static void OnStoreBikeBought(int cellIndex) { StoreBikeBought?.Invoke(cellIndex); }
		public static void OnStoreBikeSold(int cellIndex) { StoreBikeSold?.Invoke(cellIndex); }
		public static void OnStoreBikeSocialUnlock(int cellIndex) { StoreBikeSocialUnlock?.Invoke(cellIndex); }
		public static void OnStoreBikePresetAdded(int cellIndex) { StoreBikePresetAdded?.Invoke(cellIndex); }
		public static void OnStoreBikeForGameSelected(int cellIndex) { StoreBikeForGameSelected?.Invoke(cellIndex); }
		public static void OnStoreSetBikeRequest(ItemsManager.BikeData bikeData) { StoreSetBikeRequest?.Invoke(bikeData); }
		public static void OnStoreTopTitleChanged(ItemsManager.BikeData.Rarity rarity) { StoreTopTitleChanged?.Invoke(rarity); }
		public static void OnStoreDownTitleChanged(ItemsManager.BikeData.Rarity rarity) { StoreDownTitleChanged?.Invoke(rarity); }
		public static void OnStoreElementClicked() { StoreElementClicked?.Invoke(); }
		public static void OnStorePageScrolled() { StorePageScrolled?.Invoke(); }
		public static void OnStoreBackButtonClicked() { StoreBackButtonClicked?.Invoke(); }
		public static void OnBuyBikeButtonClicked() { BuyBikeButtonClicked?.Invoke(); }
		public static void OnBikeUnlockAnimationStart() { BikeUnlockAnimationStart?.Invoke(); }
		public static void OnBikeUnlockAnimationBlackSkinChanged() { BikeUnlockAnimationBlackSkinChanged?.Invoke(); }
		public static void OnBikeUnlockAnimationSkinShowed() { BikeUnlockAnimationSkinShowed?.Invoke(); }
		public static void OnBikeUnlockAnimationEnd() { BikeUnlockAnimationEnd?.Invoke(); }

		#endregion

		#region Upgrades

		public static event Action UpgradeButtonClicked;
		public static event Action UpgradeBought;

		public static void OnUpgradeButtonClicked() { UpgradeButtonClicked?.Invoke(); }
		public static void OnUpgradeBought() { UpgradeBought?.Invoke(); }

		#endregion

		#region Missions

		public static event Action MissionsShown;
		public static event Action MissionsReset;
		/// <summary>
		/// Carries the float passed as duration.
		/// </summary>
		public static event Action<float> MissionProgressbarStarted;
		/// <summary>
		/// Raised by OnMissionCompleteRequest, whose name differs from the event's.
		/// </summary>
		public static event Action MissionComplete;
		public static event Action MissionNextButtonClicked;

		public static void OnMissionsShown() { MissionsShown?.Invoke(); }
		public static void OnMissionsReset() { MissionsReset?.Invoke(); }
		public static void OnMissionProgressbarStarted(float duration) { MissionProgressbarStarted?.Invoke(duration); }
		public static void OnMissionCompleteRequest() { MissionComplete?.Invoke(); }
		public static void OnMissionNextButtonClicked() { MissionNextButtonClicked?.Invoke(); }

		#endregion

		#region Gift

		public static event Action GiftBoxFirstFall;
		public static event Action GiftBoxJump;
		public static event Action GiftBoxLand;
		public static event Action GiftBoxOpenStart;
		public static event Action GiftBoxOpenFinish;
		public static event Action GiftCurrencyShowRequest;
		public static event Action GiftCurrencyHideRequest;
		public static event Action WhiteSplashRequest;

		public static void OnGiftBoxFirstFall() { GiftBoxFirstFall?.Invoke(); }
		public static void OnGiftBoxJump() { GiftBoxJump?.Invoke(); }
		public static void OnGiftBoxLand() { GiftBoxLand?.Invoke(); }
		public static void OnGiftBoxOpenStart() { GiftBoxOpenStart?.Invoke(); }
		public static void OnGiftBoxOpenFinish() { GiftBoxOpenFinish?.Invoke(); }
		public static void OnGiftCurrencyShowRequest() { GiftCurrencyShowRequest?.Invoke(); }
		public static void OnGiftCurrencyHideRequest() { GiftCurrencyHideRequest?.Invoke(); }
		public static void OnWhiteSplashRequest() { WhiteSplashRequest?.Invoke(); }

		#endregion

		#region Screens

		public static event Action FinishNextButtonClicked;
		public static event Action FinishRestartButtonClicked;
		public static event Action PauseRestartButtonClicked;
		public static event Action HideSetting;
		public static event Action RateUsPopupShowRequest;
		public static event Action AdSquareHideRequest;
		public static event Action DefaultButtonPointerDown;
		public static event Action DefaultButtonPointerUp;
		public static event Action ToggleSwitchedOn;
		public static event Action ToggleSwitchedOff;
		/// <summary>
		/// Carries the float its sender passes as value.
		/// </summary>
		public static event Action<float> SensitivityScrollbarValueChanged;
		public static event Action SensitivityPointerCenterCrossed;
		public static event Action SensitivityPointerReachedMinimum;
		public static event Action SensitivityPointerReachedMaximum;
		public static event Action SettingsSensitivityChanged;

		public static void OnFinishNextButtonClicked() { FinishNextButtonClicked?.Invoke(); }
		public static void OnFinishRestartButtonClicked() { FinishRestartButtonClicked?.Invoke(); }
		public static void OnPauseRestartButtonClicked() { PauseRestartButtonClicked?.Invoke(); }
		public static void OnHideSetting() { HideSetting?.Invoke(); }
		public static void OnRateUsPopupShowRequest() { RateUsPopupShowRequest?.Invoke(); }
		public static void OnAdSquareHideRequest() { AdSquareHideRequest?.Invoke(); }
		public static void OnDefaultButtonPointerDown() { DefaultButtonPointerDown?.Invoke(); }
		public static void OnDefaultButtonPointerUp() { DefaultButtonPointerUp?.Invoke(); }
		public static void OnToggleSwitchedOn() { ToggleSwitchedOn?.Invoke(); }
		public static void OnToggleSwitchedOff() { ToggleSwitchedOff?.Invoke(); }
		public static void OnSensitivityScrollbarValueChanged(float value) { SensitivityScrollbarValueChanged?.Invoke(value); }
		public static void OnSensitivityPointerCenterCrossed() { SensitivityPointerCenterCrossed?.Invoke(); }
		public static void OnSensitivityPointerReachedMinimum() { SensitivityPointerReachedMinimum?.Invoke(); }
		public static void OnSensitivityPointerReachedMaximum() { SensitivityPointerReachedMaximum?.Invoke(); }
		public static void OnSettingsSensitivityChanged() { SettingsSensitivityChanged?.Invoke(); }

		#endregion

		#region Tutorial

		/// <summary>
		/// Each hint has a separate show and hide event; nothing here pairs them, so a sender that
		/// raises a show must raise the matching hide itself.
		/// </summary>
		public static event Action TutorialFinishRequest;
		public static event Action TutorialDragHintShowRequest;
		public static event Action TutorialDragHintHideRequest;
		public static event Action TutorialReleaseHintShowRequest;
		public static event Action TutorialReleaseHintHideRequest;
		public static event Action TutorialFlipHintShowRequest;
		public static event Action TutorialFlipHintHideRequest;

		public static void OnTutorialFinishRequest() { TutorialFinishRequest?.Invoke(); }
		public static void OnTutorialDragHintShowRequest() { TutorialDragHintShowRequest?.Invoke(); }
		public static void OnTutorialDragHintHideRequest() { TutorialDragHintHideRequest?.Invoke(); }
		public static void OnTutorialReleaseHintShowRequest() { TutorialReleaseHintShowRequest?.Invoke(); }
		public static void OnTutorialReleaseHintHideRequest() { TutorialReleaseHintHideRequest?.Invoke(); }
		public static void OnTutorialFlipHintShowRequest() { TutorialFlipHintShowRequest?.Invoke(); }
		public static void OnTutorialFlipHintHideRequest() { TutorialFlipHintHideRequest?.Invoke(); }

		#endregion
	}
}
