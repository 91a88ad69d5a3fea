/*
 * Bike store screen that shows a paged grid of bike cells, tracks the selected cell index, and
 * fills a title panel with the selected bike's name and rarity. Entering the store state shows the
 * screen, selects the player's current bike, raises the store update request that this class also
 * handles to rebuild the pages, then jumps to that page without animation. Selecting a cell either
 * returns to the menu or moves the selection. The bike unlock animation locks and unlocks controls
 * through events. When the skin appears, the title panel pops and the rarity spine plays.
 */
namespace Telretor.Application.Screens {
    using System.Collections.Generic;
    using Entities;
    using Managers;
    using Telretor.Entities;
    using Telretor.Managers;

    public class Store : Screen {
        public PagesScroll pagesScroll;
        public RarityPanel rarityPanel;
        public RaritySpine raritySpine;
        public ShadowText bikeNameText;
        public Node bikeTitlePanel;
        public Node notEnouhgTextSpawnPosition;
        public ButtonCorner backButton;
        /// <summary>
        /// Holds the index that was selected at the previous panel update; UpdatePanels compares it
        /// with currentCellIndex to decide whether to animate.
        /// </summary>
        protected int lastUpdateCellIndex;
        protected int currentCellIndex;
        private float pagesYDefaultPosition;

        private float pagesYHiddenPosition;

        protected int cellsCountOnPage { get { return ItemsManager.cellsCountOnPage; } }

        /// <summary>
        /// Start runs before the resting Y is captured. The hidden position lies 500 below it, so a
        /// default of 100 gives a hidden position of -400.
        /// </summary>
        protected virtual void Awake() {
            Start();

            pagesYDefaultPosition = pagesScroll.GetPositionY();
            pagesYHiddenPosition = pagesYDefaultPosition - 500f;
        }

        public override void Subscribe() {
            Events.StoreState += OnStoreState;
            Events.MenuState += OnMenuState;
            Events.StoreUpdateRequest += OnStoreUpdateRequest;
            Events.StoreCellViewSelected += OnStoreCellViewSelected;
            Events.BikeUnlockAnimationStart += OnBikeUnlockAnimationStart;
            Events.BikeUnlockAnimationSkinShowed += OnBikeUnlockAnimationSkinShowed;
            Events.BikeUnlockAnimationEnd += OnBikeUnlockAnimationEnd;
            Events.DeniedGemsPurchase += OnDeniedGemsPurchase;
        }

        protected override void OnStartShowing() {
            base.OnStartShowing();

            AnimateShow();
        }

        protected override void OnStartHiding() {
            base.OnStartHiding();

            AnimateHide();
        }

        protected void OnStoreState() {
            Show();

            // The index must be set before raising the update request so UpdateCells highlights
            // the right cell; the handler also syncs lastUpdateCellIndex, so the panel appears
            // without its pop animation on entry.
            currentCellIndex = ItemsManager.GetCurrentPlayerBikeCell().index;

            Events.OnStoreUpdateRequest();

            SetPageToCurrent(false);
        }

        protected void OnMenuState() {
            Hide();
        }

        protected void OnStoreUpdateRequest() {
            // Making both indices equal means a filled cell's panel is shown at scale 1 instead of
            // animating.
            lastUpdateCellIndex = currentCellIndex;

            UpdatePanels();
            UpdateCells();
        }

        protected void OnStoreCellViewSelected(int cellIndex) {
            // Tapping the cell that is both selected and the player's current bike returns to the
            // menu; any other tap only moves the selection.
            if(currentCellIndex == cellIndex && ItemsManager.GetCurrentPlayerBikeCell().index == cellIndex) {
                StatesManager.ChangeState(StatesManager.State.Menu);
            } else {
                lastUpdateCellIndex = currentCellIndex;
                currentCellIndex = cellIndex;

                // Only the page and panels refresh here; the cells are not rebuilt.
                SetPageToCurrent(false);
                UpdatePanels();
            }
        }

        protected void OnBikeUnlockAnimationStart() {
            Events.OnLockControlRequest();
        }

        protected void OnBikeUnlockAnimationSkinShowed() {
            // The cell first refreshes its info. Then the title scales from 0.3 up to 1.2 over
            // 0.15 s and back to 1 over 0.15 s.
            Events.OnStoreCellInfoUpdateRequest(currentCellIndex);

            UpdateBikeDataPanel();

            bikeTitlePanel.SetScale(0.3f);
            bikeTitlePanel.Sequence(bikeTitlePanel.Scale(0.15f, 1.2f).SetEase(DG.Tweening.Ease.InSine), bikeTitlePanel.Scale(0.15f, 1f).SetEase(DG.Tweening.Ease.OutSine));

            raritySpine.PlayAnimation(ItemsManager.GetBikeCellData(currentCellIndex).bikeData.GetRarity());
        }

        protected void OnBikeUnlockAnimationEnd() {
            Events.OnUnlockControlRequest();
        }

        public void OnBackButtonClicked() {
            Events.OnStoreBackButtonClicked();
            StatesManager.ChangeState(StatesManager.State.Menu);
        }

        protected virtual void OnDeniedGemsPurchase() {
            // A pooled text effect is spawned at the spawn node's position.
            PoolsManager.CreateElement<NotEnoughTextEffect>().StartMove(notEnouhgTextSpawnPosition, notEnouhgTextSpawnPosition.GetPosition(), "NOT ENOUGH GEMS");
        }

        protected void UpdatePanels() {
            // Empty hides the title panel. Any state other than Empty or Filled leaves the panel
            // untouched.
            switch(ItemsManager.GetBikeCellData(currentCellIndex).state) {
                case ItemsManager.BikeCell.State.Empty:
                    bikeTitlePanel.Deactivate();
                    break;

                case ItemsManager.BikeCell.State.Filled:
                    bool mustAnimateBikeInfoPanel = lastUpdateCellIndex != currentCellIndex;
                    UpdateBikeDataPanel();
                    // The panel pops only when the selection changed since the last update.
                    if(mustAnimateBikeInfoPanel) {
                        ScaleNodeFrom(bikeTitlePanel, 0.15f, 0.7f, 0f, DG.Tweening.Ease.OutSine);
                    } else {
                        bikeTitlePanel.SetScale(1f);
                    }
                    break;
            }
        }

        protected void UpdateBikeDataPanel() {
            bikeTitlePanel.Activate();
            bikeNameText.SetText(ItemsManager.GetBikeCellData(currentCellIndex).bikeData.GetName());
            ItemsManager.BikeData.Rarity rarity = ItemsManager.GetBikeCellData(currentCellIndex).bikeData.GetRarity();
            rarityPanel.SetRarity(rarity, false);
            Events.OnStoreTopTitleChanged(rarity);
        }

        protected void SetPageToCurrent(bool animated = true) {
            // Integer division gives the page: index 7 with 6 cells per page lands on page 1.
            pagesScroll.SetPage(currentCellIndex / cellsCountOnPage, animated);
        }

        protected void UpdateCells() {
            pagesScroll.Reset();

            List<ItemsManager.BikeCell> bikeCells = ItemsManager.GetBikeCells();
            // The page count is (Count - 1) / cellsCountOnPage + 1. With 13 cells and 6 per page
            // that gives 3 pages, the last holding one cell. With 0 cells, -1 / 6 truncates to 0
            // in C#, so one empty page is still created.
            for(int i = 0; i <= (bikeCells.Count - 1) / cellsCountOnPage; i++) {
                StoreElementsPage page = PoolsManager.CreateElement<StoreElementsPage>();
                // j is the page's first cell index and e the slot within the page. The loop stops
                // at the page size or the end of the list, and slots past the last cell are not
                // touched.
                for(int j = i * cellsCountOnPage, e = 0; e < cellsCountOnPage && j + e < bikeCells.Count; e++) {
                    int index = j + e;
                    page.storeElements[e].SetInfo(bikeCells[index]);
                    // The match is against the cell's own index field, not its position in the
                    // list.
                    if(bikeCells[index].index == currentCellIndex) {
                        page.storeElements[e].SetSelection(true);
                    }
                }

                pagesScroll.AddPage(page);
            }

            pagesScroll.UpdatePoint();
        }

        protected virtual void AnimateShow() {
            backButton.Show();
            // The pages snap to the hidden position, rise to 20 above the resting Y in 0.2 s, then
            // settle in 0.1 s.
            pagesScroll.SetPositionY(pagesYHiddenPosition);
            pagesScroll.Sequence(
                pagesScroll.Move(0.2f, 0f, pagesYDefaultPosition + 20f).SetEase(DG.Tweening.Ease.OutSine),
                pagesScroll.Move(0.1f, 0f, pagesYDefaultPosition).SetEase(DG.Tweening.Ease.InSine)
            );
        }

        protected virtual void AnimateHide() {
            backButton.Hide();
            // This reverses the show: a 20-unit lift in 0.1 s, then a drop to the hidden position
            // in 0.2 s.
            pagesScroll.Sequence(
                 pagesScroll.Move(0.1f, 0f, pagesYDefaultPosition + 20f).SetEase(DG.Tweening.Ease.OutSine),
                pagesScroll.Move(0.2f, 0f, pagesYHiddenPosition).SetEase(DG.Tweening.Ease.InSine)
            );
        }
    }
}
