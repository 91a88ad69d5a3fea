/*
 * One pooled cell of the bike store that handles taps on itself. A locked cell shows a gem price
 * or a social-media unlock button, and a filled cell shows the bike's render texture and rarity
 * dot. The element holds only its cell index and reads the cell's state from ItemsManager each
 * time. It listens for selection and info-update events keyed by cell index, and for
 * social-page-opened events, which unlock the cell when its lock type matches. Purchases spend
 * gems through CounterManager, and a failed purchase shakes the cell.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using Telretor.Managers;
    using Telretor.Platform;
    using Telretor.Entities;
    using Telretor.Application.Managers;
    using Button = Telretor.Entities.Button;
    using Text = Telretor.Entities.Text;

    public class StoreElement : Button, IPoolable
    {
        public Node selection;
        public Node unlockButton;
        public Node unlockButtonInstagram;
        public Node unlockButtonTwitter;
        public Node unlockButtonFacebook;
        public Node bikeNode;
        public Node bikeRarityDotNode;
        public RawImage bikeImg;
        public Text unlockPriceText;

        protected int bikeCellIndex;
        protected Vector3 defaultPosition;

        protected void Awake()
        {
            // The position captured on wake is the rest point, restored on each pool creation and
            // before each shake.
            defaultPosition = GetPosition();
        }

        // UI

        public override void Subscribe()
        {
            base.Subscribe();

            // These events carry a cell index, so every subscribed element receives each broadcast
            // and filters by its own bikeCellIndex.
            Events.StoreCellViewSelected += OnStoreCellViewSelected;
            Events.StoreCellInfoUpdateRequest += OnStoreCellInfoUpdateRequest;

            // Social-page events carry no cell index, so each handler compares its cell's lock
            // type instead.
            Telretor.Events.InstagramOpened += OnInstagramOpened;
            Telretor.Events.TwitterOpened += OnTwitterOpened;
            Telretor.Events.FacebookOpened += OnFacebookOpened;
        }
        
        public override void Unsubscribe()
        {
            base.Unsubscribe();

            // This must mirror Subscribe exactly, or pooled elements would keep receiving events.
            Events.StoreCellViewSelected -= OnStoreCellViewSelected;
            Events.StoreCellInfoUpdateRequest -= OnStoreCellInfoUpdateRequest;

            Telretor.Events.InstagramOpened -= OnInstagramOpened;
            Telretor.Events.TwitterOpened -= OnTwitterOpened;
            Telretor.Events.FacebookOpened -= OnFacebookOpened;
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            unlockButton.Deactivate();
            bikeNode.Deactivate();
            selection.Deactivate();
            SetPosition(defaultPosition);

            // -1 marks an element that has no cell until SetInfo assigns one.
            bikeCellIndex = -1;
        }

        protected void OnStoreCellViewSelected(int cellIndex)
        {
            // The element selects itself only when the broadcast index is its own, and deselects
            // otherwise.
            SetSelection(bikeCellIndex == cellIndex);
        }

        protected void OnStoreCellInfoUpdateRequest(int cellIndex)
        {   
            if (bikeCellIndex == cellIndex)
            {
                // The data is read again from ItemsManager, so the cell redraws after its state
                // changes.
                SetInfo(ItemsManager.GetBikeCellData(bikeCellIndex));
            }
        }

        public void SetInfo(ItemsManager.BikeCell bikeCell)
        {
            bikeCellIndex = bikeCell.index;

            // Every button and the bike are hidden first, so only the branch below decides what is
            // visible. Any state other than Locked or Filled leaves the cell empty.
            unlockButton.Deactivate();
            unlockButtonInstagram.Deactivate();
            unlockButtonFacebook.Deactivate();
            unlockButtonTwitter.Deactivate();
            bikeNode.Deactivate();

            switch (bikeCell.state)
            {
                case ItemsManager.BikeCell.State.Locked:
                    switch (bikeCell.lockedType)
                    {
                        case ItemsManager.BikeCell.LockedType.Instagram:
                            unlockButtonInstagram.Activate();
                            break;

                        case ItemsManager.BikeCell.LockedType.Twitter:
                            unlockButtonTwitter.Activate();
                            break;

                        case ItemsManager.BikeCell.LockedType.Facebook:
                            unlockButtonFacebook.Activate();
                            break;

                        // Any lock type other than the three social ones shows the gem price
                        // button.
                        default:
                            unlockButton.Activate();
                            unlockPriceText.SetData(ItemsManager.GetUnlockCellPrice(bikeCellIndex));
                            break;
                    }
                    break;
                case ItemsManager.BikeCell.State.Filled:
                    bikeNode.Activate();
                    SetBikeTexture(BikeImagesManager.GetTexture(bikeCell.bikeData));
                    bikeRarityDotNode.SetColor(ItemsManager.GetRarityColor(bikeCell.bikeData.GetRarity()));
                    break;

                default:
                    break;
            }
        }

        public void SetSelection(bool enabled)
        {
            if (enabled)
            {
                selection.Activate();
                SelectionAnimation();
            }
            else
            {
                selection.Deactivate();
            }
        }

        public void SetBikeTexture(RenderTexture texture)
        {
            bikeImg.texture = texture;
        }

        public void OnInstagramOpened()
        {
            // Only a cell whose stored lock type is Instagram reacts here. The Twitter and
            // Facebook handlers below do the same for their own types.
            if (ItemsManager.GetBikeCellData(bikeCellIndex).lockedType == ItemsManager.BikeCell.LockedType.Instagram)
            {
                UnlockNewBikeAsSocial();
            }
        }

        public void OnTwitterOpened()
        {
            if (ItemsManager.GetBikeCellData(bikeCellIndex).lockedType == ItemsManager.BikeCell.LockedType.Twitter)
            {
                UnlockNewBikeAsSocial();
            }
        }

        public void OnFacebookOpened()
        {
            if (ItemsManager.GetBikeCellData(bikeCellIndex).lockedType == ItemsManager.BikeCell.LockedType.Facebook)
            {
                UnlockNewBikeAsSocial();
            }
        }

        public void UnlockNewBikeAsSocial()
        {
            // The selection is broadcast before the bike is added and the unlock event is raised,
            // the same order TryBuyBike uses.
            Events.OnStoreCellViewSelected(bikeCellIndex);
            ItemsManager.AddNewBikeToCell(bikeCellIndex);
            Events.OnStoreBikeSocialUnlock(bikeCellIndex);
        }

        // Inputs

        public void OnStoreElementButtonClicked()
        {
            // A tap on a locked cell starts a purchase. Social locks open the publisher page, and
            // when the matching opened event arrives the handlers above unlock the cell. Other
            // locks try a gem purchase. A tap in any other state just selects the cell.
            Events.OnStoreElementClicked();

            ItemsManager.BikeCell bikeCell = ItemsManager.GetBikeCellData(bikeCellIndex);

            switch (bikeCell.state)
            {
                case ItemsManager.BikeCell.State.Locked:
                    Events.OnBuyBikeButtonClicked();

                    switch (bikeCell.lockedType)
                    {
                        case ItemsManager.BikeCell.LockedType.Instagram:
                            Media.OpenPublisherInstagram();
                            break;
                        case ItemsManager.BikeCell.LockedType.Facebook:
                            Media.OpenPublisherFacebook();
                            break;
                        case ItemsManager.BikeCell.LockedType.Twitter:
                            Media.OpenPublisherTwitter();
                            break;
                        default:
                            TryBuyBike();
                            break;
                    }
                    break;
                
                default:
                    Events.OnStoreCellViewSelected(bikeCellIndex);
                    break;
            }
        }

        public void TryBuyBike()
        {
            int price = ItemsManager.GetUnlockCellPrice(bikeCellIndex);

            // Gems are removed before the bike is added, and all changes are saved at the end.
            // With 100 gems and a price of 150 nothing changes and the cell shakes instead.
            if (CounterManager.values.gems >= price)
            {
                Events.OnStoreCellViewSelected(bikeCellIndex);
                CounterManager.RemoveGems(price);
                ItemsManager.AddNewBikeToCell(bikeCellIndex);
                Events.OnStoreBikeBought(bikeCellIndex);
                CounterManager.Save();
            }
            else
            {
                Shake();
                Events.OnDeniedGemsPurchase();
            }
        }

        // Animation

        protected void SelectionAnimation()
        {
            // The selection frame pulses 1 to 0 to 1 over 0.6 s, with Loops appended to the
            // sequence.
            selection.SetFade(1);
            selection.Sequence(selection.Fade(0.3f, 0).SetEase(Ease.InSine), 
                               selection.Fade(0.3f, 1).SetEase(Ease.OutSine), 
                               selection.Loops());
        }

        public void Shake()
        {
            Events.OnDeniedPurchase();

            // Stopping tweens and snapping to the rest point keeps repeated shakes from drifting.
            // The offsets -7, +14, -10 and +3 sum to 0, so the shake ends where it started.
            StopTweens();
            SetPosition(defaultPosition);

            Sequence(MoveBy(0.1f, -7).SetEase(Ease.InCubic), 
                     MoveBy(0.1f, 14).SetEase(Ease.InCubic), 
                     MoveBy(0.1f, -10).SetEase(Ease.InCubic), 
                     MoveBy(0.1f, 3).SetEase(Ease.InCubic));
        }
    }
}
