/*
 * Coin and gem counter HUD. Awake captures the containers' rest positions. These positions are
 * used to reset the containers on show and as the anchor for the shake played when a purchase is
 * denied. State events decide visibility. CoinsChanged and GemsChanged either snap the text to the
 * CounterManager totals or run a counting tween up to them, depending on the current state.
 * Particle requests take a pooled flying icon, parent it to this screen and send it toward the
 * coin or gem icon.
 */
namespace Telretor.Application.Screens
{
    using System;
    using DG.Tweening;
    using Telretor.Application.Entities;
    using Telretor.Application.Managers;
    using Telretor.Entities;
    using Telretor.Managers;
    using Telretor.Platform;
    using UnityEngine;

    public class Currency : Screen
    {
        public Text coinsText;
        public Text gemsText;
        public Node coinsIcon;
        public Node gemsIcon;

        public Node coinsContainer;
        public Node gemsContainer;

        /// <summary>
        /// Rest positions recorded once in Awake. Each shake and each show returns the containers
        /// to them, so repeated shakes cannot make the containers drift.
        /// </summary>
        protected Vector3 defaultCoinsContainerPosition;
        protected Vector3 defaultGemsContainerPosition;

        protected void Awake()
        {
            defaultCoinsContainerPosition = coinsContainer.GetPosition();
            defaultGemsContainerPosition = gemsContainer.GetPosition();
        }

        public override void Subscribe()
        {
            base.Subscribe();
            Events.MenuState += OnMenuState;
            Events.GameState += OnGameState;
            Events.FinishState += OnFinishState;
            Events.CompleteState += OnCompleteState;
            Events.SettingsState += OnSettingsState;
            Events.MissionsState += OnMissionsState;
            Events.GiftState += OnGiftState;
            Events.GiftCurrencyShowRequest += OnGiftCurrencyShowRequest;
            Events.GiftCurrencyHideRequest += OnGiftCurrencyHideRequest;
            Events.CoinsChanged += OnCoinsChanged;
            Events.GemsChanged += OnGemsChanged;
            Events.DeniedCoinsPurchase += OnDeniedCoinsPurchase;
            Events.DeniedGemsPurchase += OnDeniedGemsPurchase;
            Events.CoinsParticleNodeRequest += OnCoinsParticleNodeRequest;
            Events.GemsParticleNodeRequest += OnGemsParticleNodeRequest;
            Events.GemsParticleRequest += OnGemsParticleRequest;
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            // Position and scale are reset in case a shake or pulse tween was cut off while the
            // screen was hidden.
            coinsContainer.SetPosition(defaultCoinsContainerPosition);
            gemsContainer.SetPosition(defaultGemsContainerPosition);

            coinsContainer.SetScale(1);
            gemsContainer.SetScale(1);

            // On show the texts snap to the stored totals, with no counting animation.
            SetGems(CounterManager.values.gems);
            SetCoins(CounterManager.values.coins);
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        protected virtual void OnMenuState()
        {
            Show();
        }

        protected virtual void OnGameState()
        {
            // Entering gameplay fades the counters out rather than using the plain Hide used by
            // Settings and Gift.
            FadeHide();
        }

        protected virtual void OnFinishState()
        {
            Show();
        }

        protected virtual void OnCompleteState()
        {
            Show();
        }

        protected virtual void OnSettingsState()
        {
            Hide();
        }

        protected virtual void OnMissionsState()
        {
            Show();
        }

        protected virtual void OnGiftState()
        {
            Hide();
        }

        protected virtual void OnGiftCurrencyShowRequest()
        {
            Show();
        }

        protected virtual void OnGiftCurrencyHideRequest()
        {
            Hide();
        }

        protected virtual void OnCoinsChanged(int value)
        {
            // The handler receives the amount added, and CounterManager already holds the new
            // total. In the Finish, Complete, Gift and Exchange states the change is animated. In
            // every other state the text simply snaps to the total.
            switch (StatesManager.currentState)
            {
                case StatesManager.State.Finish:
                case StatesManager.State.Complete:
                case StatesManager.State.Gift:
                case StatesManager.State.Exchange:
                UpdateCoins(value);
                break;
                default:
                SetCoins(CounterManager.values.coins);
                break;
            }
        }

        protected void OnDeniedCoinsPurchase()
        {
            ShakeContainer(coinsContainer, defaultCoinsContainerPosition);
        }

        protected void OnDeniedGemsPurchase()
        {
            ShakeContainer(gemsContainer, defaultGemsContainerPosition);
        }

        protected virtual void OnGemsChanged(int value)
        {
            // Gems are animated in the Finish, Complete, Gift and Store states, and in Menu only
            // when the previous state was neither None nor Menu. A Menu entered from another
            // screen animates, while startup and Menu-to-Menu changes snap.
            bool stateIsNone = StatesManager.previousState == StatesManager.State.None;
            bool stateIsMenu = StatesManager.previousState == StatesManager.State.Menu;
            bool notFirstInitialization = !stateIsNone && !stateIsMenu;

            switch (StatesManager.currentState)
            {
                case StatesManager.State.Finish:
                case StatesManager.State.Complete:
                case StatesManager.State.Gift:
                case StatesManager.State.Store:
                    UpdateGems(value);
                    break;
                case StatesManager.State.Menu:
                    if (notFirstInitialization)
                    {
                        UpdateGems(value);
                    }
                    else
                    {
                        SetGems(CounterManager.values.gems);
                    }
                    break;
                default:
                    SetGems(CounterManager.values.gems);
                    break;
            }
        }

        protected virtual void OnCoinsParticleNodeRequest(Node startNode)
        {
            // The coin comes from PoolsManager, is placed under this screen, and flies from
            // startNode to the coin icon.
            CoinToCounter coin = PoolsManager.CreateElement<CoinToCounter>();
            coin.SetParent(this, false);
            coin.StartMove(startNode, coinsIcon);
        }

        protected virtual void OnGemsParticleNodeRequest(Node startNode)
        {
            GemsToCounter gemsToCounter = PoolsManager.CreateElement<GemsToCounter>();
            gemsToCounter.SetParent(this, false);
            gemsToCounter.StartMove(startNode, gemsIcon);
        }

        protected virtual void OnGemsParticleRequest(Vector2 startPos)
        {
            // Same as the gem node request, but the flight starts from a raw position instead of a
            // node.
            GemsToCounter gemsToCounter = PoolsManager.CreateElement<GemsToCounter>();
            gemsToCounter.SetParent(this, false);
            gemsToCounter.StartMove(startPos, gemsIcon);
        }

        protected void SetGems(int value)
        {
            // Coins and gems use the same counter formatter, so both texts always follow the same
            // number style.
            string text = FormatManager.FormatNumberForCounter(value);
            gemsText.SetText(text);
        }

        protected void SetCoins(int value)
        {
            string text = FormatManager.FormatNumberForCounter(value);
            coinsText.SetText(text);
        }

        protected void ShakeContainer(Node container, Vector3 defaultPosition)
        {
            // Tweens are stopped and the container is put back at rest first. The offsets -7, +14,
            // -10 and +3 add up to 0, so the 0.4 s shake ends exactly at the rest position.
            container.StopTweens();
            container.SetPosition(defaultPosition);
            container.Sequence (container.MoveBy(0.1f, -7, 0, 0).SetEase(Ease.InCubic),
                container.MoveBy(0.1f, 14, 0, 0).SetEase(Ease.InCubic),
                container.MoveBy(0.1f, -10, 0, 0).SetEase(Ease.InCubic),
                container.MoveBy(0.1f, 3, 0, 0).SetEase(Ease.InCubic));
        }

        protected virtual void UpdateCoins(int value)
        {
            // The start value of -1 makes the first tween callback count as a change, because
            // counts of 0 or more are never -1.
            int prevCoinsCount = -1;
            bool soundDelay = false;

            // The tween counts from the old total to the new one over 0.3 s. For example, a total
            // of 150 with a value of 50 counts from 100 to 150.
            coinsText.Sequence(coinsText.Value(0.3f, CounterManager.values.coins - value, CounterManager.values.coins, v =>
            {
                // An increment event fires only when the whole-number value changes and the 0.02 s
                // cooldown has passed. This caps the events at roughly 15 over the 0.3 s tween,
                // however large the jump.
                if (prevCoinsCount != (int)v && !soundDelay)
                {
                    prevCoinsCount = (int)v;
                    soundDelay = true;
                    Sequence(Delay(0.02F, () =>
                    {
                        soundDelay = false;
                    }));
                    Events.OnCoinCounterIncremented();
                }
                SetCoins((int)v);
            }), coinsText.Finish(() =>
            {
                // On finish the text snaps to the current total, covering any later change and any
                // rounding from the float-to-int casts.
                SetCoins(CounterManager.values.coins);
            }));

            // Pulse: the container scales to 1.2 in 0.05 s, holds for 0.2 s, then returns to 1 in
            // 0.05 s.
            coinsContainer.Sequence(coinsContainer.Scale(0.05f, 1.2f).SetEase(Ease.OutQuad), coinsContainer.Delay(0.2f), coinsContainer.Scale(0.05f, 1).SetEase(Ease.InQuad));
        }

        protected virtual void UpdateGems(int value)
        {
            int prevGemsCount = -1;
            bool soundDelay = false;

            // Same counting and sound throttling as UpdateCoins, but for gems, and it raises the
            // gem increment event.
            gemsText.Sequence(gemsText.Value(0.3f, CounterManager.values.gems - value, CounterManager.values.gems, v =>
            {
                if (prevGemsCount != (int)v && !soundDelay)
                {
                    prevGemsCount = (int)v;
                    soundDelay = true;
                    Sequence(Delay(0.02F, () =>
                    {
                        soundDelay = false;
                    }));
                    Events.OnGemCounterIncremented();
                }
                SetGems((int)v);
            }), gemsText.Finish(() =>
            {
                SetGems(CounterManager.values.gems);
            }));

            gemsContainer.Sequence(gemsContainer.Scale(0.05f, 1.2f).SetEase(Ease.OutQuad), gemsContainer.Delay(0.2f), gemsContainer.Scale(0.05f, 1).SetEase(Ease.InQuad));
        }
    }
}
