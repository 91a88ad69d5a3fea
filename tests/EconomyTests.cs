/*
 * Checks missions, the store, upgrades and the gems-to-coins exchange. The first tests run the
 * game through a Host whose PlayerPrefs are prepared by Later. The rest call managers, events and
 * screens in-process after the static constructor initializes the engine. In-process state is
 * shared between these tests, so several of them unsubscribe their handlers and restore the
 * wallet, bike cells and states they changed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Telretor.Application;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Application.Screens;
using Telretor.Managers;
using Ad = Telretor.Platform.Ad;
using Settings = Telretor.Platform.Settings;
using Xunit;
using Display = Telretor.Settings.Settings.DisplaySettings;
using Cell = Telretor.Application.Managers.ItemsManager.BikeCell;

namespace Tests
{
    // Missions, store, upgrades and exchange.
    public class EconomyTests
    {
        /// <summary>
        /// Overwrites the whole prefs file with the given object.
        /// </summary>
        static void Write(Host host, JsonObject prefs) =>
            File.WriteAllText(Path.Combine(host.data, "PlayerPrefs.json"), prefs.ToJsonString());

        /// <summary>
        /// Runs one second so the game writes its own prefs first. It then marks the tutorial done
        /// and overrides the given keys. The caller owns the returned host and disposes it through
        /// using.
        /// </summary>
        static Host Later(params (string key, int value)[] values)
        {
            var host = new Host();
            host.Run("wait 1");
            var prefs = host.Prefs();
            prefs["levels.tutorial"] = 0;
            foreach (var (key, value) in values) prefs[key] = value;
            Write(host, prefs);
            return host;
        }

        [Fact]
        public void MissionsAtStartPayACompletedOnceAndOkLeadsToTheMenu()
        {
            // The first mission is completed with its reward not yet received. The second and
            // third have their own indexes and progress.
            using var host = Later(("missions.0.index", 3), ("missions.0.currentValue", 5), ("missions.0.completed", 1),
                ("missions.1.index", 0), ("missions.1.currentValue", 1), ("missions.2.index", 11));
            string output = host.Run("wait 3", "press Missions.OnNextButtonClicked", "wait 1", "state");
            Assert.Contains("state: Missions\n", output);
            Assert.EndsWith("state: Menu\n", output);
            // The completed mission pays 5 gems. The second run leaves gems at 5, so the reward is
            // paid once.
            Assert.Equal(5, host.Pref("counter.gems"));
            Assert.Equal(1, host.Pref("missions.0.rewardReceived"));

            host.Run("wait 3", "press Missions.OnNextButtonClicked", "wait 1");
            Assert.Equal(5, host.Pref("counter.gems"));
        }

        [Fact]
        public void ExpiredMissionsAreRenewed()
        {
            // A missions time of 1 is expected to be replaced by a later time, with the first
            // mission's progress reset to 0.
            using var host = Later(("missions.time", 1), ("missions.0.currentValue", 1));
            host.Run("wait 3");
            Assert.True(host.Pref("missions.time") > 1);
            Assert.Equal(0, host.Pref("missions.0.currentValue"));
        }

        [Fact]
        public void UpgradesTakeTheirPriceAndOpenTheExchange()
        {
            // Starting from 200 coins, two coin upgrades at 0 and 150 leave the 50 the test
            // expects. The first flip upgrade leaves that 50 untouched, and the second press is
            // followed by the Exchange state. Going back returns to Menu with the 12 gems kept.
            using var host = Later(("counter.coins", 200), ("counter.gems", 12));
            string output = host.Run("wait 3",
                "press Upgrades.OnUpgradeRewardFlipButtonClicked", "wait 16",
                "press Upgrades.OnUpgradeCoinButtonClicked", "wait 1",
                "press Upgrades.OnUpgradeCoinButtonClicked", "wait 1",
                "press Upgrades.OnUpgradeFlipButtonClicked", "wait 1",
                "press Upgrades.OnUpgradeFlipButtonClicked", "wait 1", "state",
                "press Exchange.OnBackButtonClicked", "wait 1", "state");
            Assert.Contains("AudioSource.Play DeniedPurchase", output);
            Assert.Equal(50, host.Pref("counter.coins"));
            Assert.Equal(2, host.Pref("upgrade.coin"));
            Assert.Equal(1, host.Pref("upgrade.flip"));
            Assert.Contains("state: Exchange", output);
            Assert.EndsWith("state: Menu\n", output);
            Assert.Equal(12, host.Pref("counter.gems"));
        }

        [Fact]
        public void ExchangeMovesGemsToCoins()
        {
            // With 0 coins and the coin upgrade at 1, the next upgrade costs 150 and is not made,
            // so the Exchange is shown instead.
            using var host = Later(("counter.coins", 0), ("counter.gems", 12), ("upgrade.coin", 1));
            string output = host.Run("wait 3", "press Upgrades.OnUpgradeCoinButtonClicked", "wait 1",
                "press Exchange.OnExchangeButtonClicked", "wait 2", "state");
            Assert.Contains("show: Exchange", output);
            Assert.EndsWith("state: Menu\n", output);
            Assert.Equal(2, host.Pref("counter.gems"));
            // The coins received are checked only as a range and a multiple of 50, not as one
            // fixed amount.
            Assert.InRange(host.Pref("counter.coins"), 350, 550);
            Assert.Equal(0, host.Pref("counter.coins") % 50);
        }

        // Rules, in-process on the managers (the store is entered only with a bike won for a filled ad).
        static EconomyTests()
        {
            // Runs once before any test, so the managers used below exist.
            InProcess.Initialize();
        }

        [Fact]
        public void MissionsAdvanceWithPlayAndPayTheirReward()
        {
            // The real mission list is emptied and given one flips mission needing 2 flips and
            // paying 5.
            var missions = MissionsManager.GetMissions();
            missions.Clear();
            var flips = new MissionsManager.Mission { type = MissionsManager.Mission.Type.Flips, reachValue = 2, reward = 5 };
            missions.Add(flips);
            Assert.False(MissionsManager.IsAnyMissionActive());

            // A flip and a landing make the mission active. After two more flips, its value stands
            // at the reach value of 2 and it waits for its reward.
            Events.OnPlayerFlipped();
            Events.OnPlayerLanded(true, 0);
            Assert.True(MissionsManager.IsAnyMissionActive());
            Assert.False(MissionsManager.IsAnyMissionWaitingForReward());

            Events.OnPlayerFlipped();
            Events.OnPlayerFlipped();
            Assert.Equal(2, flips.currentValue);
            Assert.False(MissionsManager.IsAnyMissionActive());
            Assert.True(MissionsManager.IsAnyMissionWaitingForReward());

            int gems = CounterManager.values.gems;
            // Receiving the reward adds its 5 gems, and the mission no longer waits.
            flips.ReceiveReward();
            Assert.Equal(gems + 5, CounterManager.values.gems);
            Assert.False(MissionsManager.IsAnyMissionWaitingForReward());
        }

        // The new-missions button shows when the screen is opened from the menu (no path of the code opens it so).
        [Fact]
        public void NewMissionsButtonAsksAnInterstitialAndShakesWhenItFails()
        {
            // With the previous state at Menu and no missions, the missions event shows the
            // new-missions button.
            var screen = PrefabsManager.Instantiate<Missions>();
            screen.Start();
            StatesManager.previousState = StatesManager.State.Menu;
            MissionsManager.GetMissions().Clear();
            Events.OnMissions();
            Assert.True(screen.newMissionsButton.gameObject.activeSelf);
            bool denied = false;
            Action onDenied = () => denied = true;
            Events.DeniedPurchase += onDenied;
            Ad.state = Ad.State.Enabled;
            Settings.settings.interstitial.display = Display.Display;
            Settings.development.interstitialAvailable = true;
            // A failed interstitial raises DeniedPurchase and leaves the list empty. A succeeding
            // one fills missionsCount missions and swaps the new-missions button for OK.
            Settings.development.interstitial = new[] { Ad.Result.Failed };

            screen.OnNewMissionsButtonClicked();
            Assert.True(denied);
            Assert.Empty(MissionsManager.GetMissions());

            Settings.development.interstitial = new[] { Ad.Result.Succeed };
            screen.OnNewMissionsButtonClicked();
            Assert.Equal(SettingsManager.application.missionsCount, MissionsManager.GetMissions().Count);
            Assert.True(screen.buttonOK.gameObject.activeSelf && !screen.newMissionsButton.gameObject.activeSelf);
            // Unsubscribes the handler and undoes the screen's subscriptions and the changed
            // settings, so later tests start clean.
            Events.DeniedPurchase -= onDenied;
            Settings.development.interstitialAvailable = false;
            screen.Unsubscribe();
            StatesManager.previousState = StatesManager.State.None;
        }

        [Fact]
        public void StoreCellsGiveBikesAndChooseTheRidersBike()
        {
            // -1 marks that no cell has been selected yet.
            int selected = -1;
            Action<int> onSelected = i => selected = i;
            Events.StoreBikeForGameSelected += onSelected;
            var bike = ItemsManager.GetRandomBikeData();

            // A set-bike request is expected to select cell 14 and make the given bike the
            // rider's.
            Events.OnStoreSetBikeRequest(bike);
            Assert.Equal(14, selected);
            Assert.Same(bike, ItemsManager.GetCurrentPlayerBikeData());

            var element = PrefabsManager.Instantiate<StoreElement>();
            element.SetInfo(ItemsManager.GetBikeCellData(1));
            bool denied = false;
            Action onDenied = () => denied = true;
            Events.DeniedGemsPurchase += onDenied;
            // 24 gems are denied and cell 1 stays locked. 25 gems are spent down to 0, filling
            // cell 1 with a Basic bike and selecting it.
            CounterManager.values.gems = 24;
            element.OnStoreElementButtonClicked();
            Assert.True(denied);
            Assert.Equal(Cell.State.Locked, ItemsManager.GetBikeCellData(1).state);

            CounterManager.values.gems = 25;
            element.OnStoreElementButtonClicked();
            Assert.Equal(0, CounterManager.values.gems);
            Assert.Equal(Cell.State.Filled, ItemsManager.GetBikeCellData(1).state);
            Assert.Equal(ItemsManager.BikeData.Rarity.Basic, ItemsManager.GetBikeCellData(1).bikeData.rarity);
            Assert.Equal(1, selected);

            var unlocked = new System.Collections.Generic.List<int>();
            Action<int> onUnlocked = unlocked.Add;
            Events.StoreBikeSocialUnlock += onUnlocked;
            // Cell 7 is clicked while subscribed. It becomes filled and raises exactly one social
            // unlock for 7.
            element.SetInfo(ItemsManager.GetBikeCellData(7));
            element.Subscribe();
            element.OnStoreElementButtonClicked();
            element.Unsubscribe();
            Events.StoreBikeSocialUnlock -= onUnlocked;
            Assert.Equal(Cell.State.Filled, ItemsManager.GetBikeCellData(7).state);
            Assert.Equal(new[] { 7 }, unlocked); // one unlock animation

            // Selecting cell view 0 is reported through the same selection event.
            Events.OnStoreCellViewSelected(0);
            Assert.Equal(0, selected);
            Events.StoreBikeForGameSelected -= onSelected;
            Events.DeniedGemsPurchase -= onDenied;
        }

        [Fact]
        public void WalletChangesRaiseTheirEventsAndAreSaved()
        {
            var changes = new System.Collections.Generic.List<string>();
            // Each handler records the event name and the signed amount passed, so removals show
            // up as negatives.
            Action<int> coins = n => changes.Add("coins " + n), gems = n => changes.Add("gems " + n);
            Events.CoinsChanged += coins;
            Events.GemsChanged += gems;
            var saved = (CounterManager.values.coins, CounterManager.values.gems);

            CounterManager.AddCoins(30);
            CounterManager.RemoveCurrency(10);
            CounterManager.AddGems(5);
            CounterManager.RemoveGems(2);
            // After saving, the stored coins are the start plus 30 minus 10, and the stored gems
            // the start plus 5 minus 2.
            CounterManager.Save();

            Assert.Equal(new[] { "coins 30", "coins -10", "gems 5", "gems -2" }, changes);
            Assert.Equal(saved.coins + 20, StorageManager.GetInt("counter.coins", 0));
            Assert.Equal(saved.gems + 3, StorageManager.GetInt("counter.gems", 0));
            Events.CoinsChanged -= coins;
            Events.GemsChanged -= gems;
            (CounterManager.values.coins, CounterManager.values.gems) = saved;
        }

        // The store as a won bike opens it; a cell's onClick (prefab) calls OnStoreElementButtonClicked.
        [Fact]
        public void StoreScreenAfterAWonBike()
        {
            // Cell states, bikes, the current cell and gems are saved before the test and put back
            // at its end.
            var cells = ItemsManager.GetBikeCells();
            var saved = cells.ConvertAll(c => (c.state, c.bikeData));
            int current = ItemsManager.GetCurrentPlayerBikeCell().index, gems = CounterManager.values.gems;
            var store = PrefabsManager.Instantiate<Store>();
            var scene = PrefabsManager.Instantiate<StoreScene>();
            scene.Start();
            void Tick(int frames) { for (int i = 0; i < frames; i++) UnityEngine.Engine.Tick(1f / 60); }

            Events.OnReset();
            StatesManager.ChangeState(StatesManager.State.Store);
            Events.OnStoreSetBikeRequest(ItemsManager.GetRandomBikeData());
            Tick(240);
            var pages = PoolsManager.GetPoolActiveElements<StoreElementsPage>().ToList();
            Assert.Equal(5, pages.Count); // 40 cells, 8 a page

            // The first element of the first page selects cell 0. Its bike name is expected in the
            // store's name text.
            pages[0].storeElements[0].OnStoreElementButtonClicked();
            Tick(30);
            Assert.Equal(0, ItemsManager.GetCurrentPlayerBikeCell().index);
            Assert.Equal(ItemsManager.GetBikeCellData(0).bikeData.name, store.bikeNameText.GetComponent<UnityEngine.UI.Text>().text);

            CounterManager.values.gems = 0;
            // The first element of the second page is cell 8, since pages hold 8 cells each. With
            // 0 gems it moves after six frames, stays locked and shows NOT ENOUGH GEMS.
            var locked = pages[1].storeElements[0];
            var at = locked.GetPosition();
            locked.OnStoreElementButtonClicked();
            Tick(6);
            Assert.NotEqual(at, locked.GetPosition());
            Assert.Equal(Cell.State.Locked, ItemsManager.GetBikeCellData(8).state);
            Assert.Contains(PoolsManager.GetPoolActiveElements<NotEnoughTextEffect>(),
                e => e.notEnoughText.GetComponent<UnityEngine.UI.Text>().text == "NOT ENOUGH GEMS");

            // Back returns to Menu and hides both the store and its scene.
            store.OnBackButtonClicked();
            Tick(30);
            Assert.Equal(StatesManager.State.Menu, StatesManager.currentState);
            Assert.False(store.gameObject.activeSelf || scene.gameObject.activeSelf);

            // Resets the scroll and removes the subscriptions before the cells, selection, gems
            // and states are restored.
            store.pagesScroll.Reset();
            store.Unsubscribe();
            scene.Unsubscribe();
            for (int i = 0; i < cells.Count; i++) (cells[i].state, cells[i].bikeData) = saved[i];
            Events.OnStoreCellViewSelected(current);
            CounterManager.values.gems = gems;
            StatesManager.currentState = StatesManager.previousState = StatesManager.State.None;
        }

        [Fact]
        public void UpgradesRaisePriceAndBoost()
        {
            // At the start, the coin price is 0 and the boost is 10. One coin upgrade makes them
            // 150 and 20, and one flip upgrade makes the flip boost 1.05.
            Assert.Equal(0, UpgradeManager.GetCoinPrice());
            Assert.Equal(10, UpgradeManager.GetCoinBoost());
            UpgradeManager.OnCoinUpgraded();
            UpgradeManager.OnFlipUpgraded();
            Assert.Equal(150, UpgradeManager.GetCoinPrice());
            Assert.Equal(20, UpgradeManager.GetCoinBoost());
            Assert.Equal(1.05f, UpgradeManager.GetCurrentBoostFlip(), 3);

            // With the flip upgrade in place, finishing a level raises 10 level coins to 11.
            CounterManager.values.levelCoins = 10;
            Events.OnLevelFinished();
            Assert.Equal(11, CounterManager.values.levelCoins);
        }
    }
}
