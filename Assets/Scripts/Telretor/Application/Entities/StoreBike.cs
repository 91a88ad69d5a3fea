/*
 * Drives the bike model shown in the store. Store events choose which cell to show. A filled cell
 * shows its own skin with the normal materials, and any other cell shows a random skin under the
 * locked material. Moving to a different cell replays a short scale-and-turn pop. Buying or social
 * unlocking plays a reel-style reveal: the frame moves and turns, the skin changes 23 times at
 * growing intervals, then an end phase shows the real skin, pulses the scale and returns the frame
 * to its default pose before raising the unlock-end event. Adding a preset jumps straight to that
 * end phase.
 */
using Telretor.Entities;
using Telretor.Application.Managers;
using UnityEngine;
using DG.Tweening;

namespace Telretor.Application.Entities
{
    public class StoreBike : BikeBase
    {
        public Node frameParent;
        public Node unlockAnimPositionTransform;

        public Material defaultMaterial;
        public Material frameMaterial;
        public Material lockedMaterial;

        protected Vector3 bikeDefaultPosition;
        protected Vector3 bikeDefaultScale;
        protected Vector3 bikeDefaultRotation;

        protected MeshRenderer[] renderers;

        /// <summary>
        /// The index of the cell last shown. A value of -1 makes the next UpdateBikeView animate,
        /// and the unlock end phase reads the real skin from this cell.
        /// </summary>
        protected int currentViewedBikeIndex;

        protected override void Awake()
        {
            base.Awake();

            // The frame's default pose, which every animation here returns to.
            bikeDefaultPosition = frameParent.GetPosition();
            bikeDefaultScale = frameParent.GetScale();
            bikeDefaultRotation = frameParent.GetRotation();

            currentViewedBikeIndex = -1;

            renderers = GetComponentsInChildren<MeshRenderer>();
        }

        public override void Subscribe()
        {
            base.Subscribe();
            Events.StoreCellViewSelected += OnStoreCellViewSelected;
            Events.StoreShowed += OnStoreShowed;
            Events.StoreBikeSold += OnStoreBikeSold;
            Events.StoreBikeBought += OnStoreBikeBought;
            Events.StoreBikeSocialUnlock += OnStoreBikeSocialUnlock;
            Events.StoreBikePresetAdded += OnStoreBikePresetAdded;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.StoreCellViewSelected -= OnStoreCellViewSelected;
            Events.StoreShowed -= OnStoreShowed;
            Events.StoreBikeSold -= OnStoreBikeSold;
            Events.StoreBikeBought -= OnStoreBikeBought;
            Events.StoreBikeSocialUnlock -= OnStoreBikeSocialUnlock;
            Events.StoreBikePresetAdded -= OnStoreBikePresetAdded;
        }

        protected void OnStoreCellViewSelected(int cellIndex)
        {
            UpdateBikeView(ItemsManager.GetBikeCellData(cellIndex));
        }

        protected void OnStoreShowed(Transform cameraTransform)
        {
            // Reset so the current bike's cell always plays the show animation when the store
            // opens.
            currentViewedBikeIndex = -1;
            UpdateBikeView(ItemsManager.GetCurrentPlayerBikeCell());
        }

        protected void OnStoreBikeSold(int cellIndex)
        {
            UpdateBikeView(ItemsManager.GetBikeCellData(cellIndex));
        }

        protected void OnStoreBikeBought(int cellIndex)
        {
            AnimateUnlock();
        }

        protected void OnStoreBikeSocialUnlock(int cellIndex)
        {
            AnimateUnlock();
        }

        protected void OnStoreBikePresetAdded(int cellIndex)
        {
            Events.OnBikeUnlockAnimationStart();

            frameParent.SetPosition(unlockAnimPositionTransform.GetPosition());
            // Puts the frame in the moved, turned pose the full unlock would have reached, so the
            // end phase can run on its own.
            frameParent.SetRotation(bikeDefaultRotation - new Vector3(0, 15, 0));

            AnimateUnlockEndPhase();
        }

        protected void UpdateBikeView(ItemsManager.BikeCell cellData)
        {
            if(cellData.state == ItemsManager.BikeCell.State.Filled)
            {
                SetEnabledView();
                SetSkin(cellData.bikeData);
                // Reselecting the cell already shown refreshes skin and materials without
                // replaying the pop.
                if(cellData.index != currentViewedBikeIndex) 
                {
                    AnimateShow();
                }
            }
            else
            {
                SetDisabledView();
                if (cellData.index != currentViewedBikeIndex)
                {
                    // A random skin is picked only on arrival at a new unfilled cell, so
                    // reselecting that cell keeps the same random skin.
                    SetSkin(ItemsManager.GetRandomBikeData());
                    AnimateShow();
                }
            }

            // Recorded after the checks above, so they compare against the previous cell.
            currentViewedBikeIndex = cellData.index;
        }

        protected void SetEnabledView()
        {
            foreach (var renderer in renderers) 
            {
                renderer.sharedMaterial = defaultMaterial;
            }

            // Runs after the loop, so the frame gets its own material instead of the default one.
            frameMesh.GetComponent<MeshRenderer>().sharedMaterial = frameMaterial;
        }

        protected void SetDisabledView()
        {
            foreach (var renderer in renderers)
            {
                renderer.sharedMaterial = lockedMaterial;
            }
        }

        protected void AnimateShow()
        {
            // Stopping running tweens lets a fast change of selection restart the pop cleanly from
            // 80% scale and a 15 degree turn.
            frameParent.StopTweens();
            frameParent.SetScale(bikeDefaultScale * 0.8f);
            frameParent.SetRotation(bikeDefaultRotation - new Vector3(0, 15, 0));

            // Scale and rotation run in separate sequences so they play together over 0.4 seconds.
            frameParent.Sequence(
                frameParent.Scale(0.4f, bikeDefaultScale.x, bikeDefaultScale.y, bikeDefaultScale.z).SetEase(Ease.OutCubic)
                );

            frameParent.Sequence(
                frameParent.Rotate(0.4f, bikeDefaultRotation).SetEase(Ease.OutCubic)
                );
        }

        protected void AnimateUnlock()
        {
            Events.OnBikeUnlockAnimationStart();

            // The move and the 15 degree turn run together over 1 second.
            frameParent.Sequence(
                frameParent.Move(1, unlockAnimPositionTransform.GetPosition()).SetEase(Ease.OutCirc)
                );

            frameParent.Sequence(
                frameParent.RotateBy(1, 0, -15, 0).SetEase(Ease.OutCirc)
                );

            // Schedules 23 skin swaps, for i from 0 to 22, in separate sequences timed from now.
            // Each fires at 0.3 + 0.006 × (i + 2)² seconds: the first at 0.324, the second at
            // 0.354 and the last at 3.756, so the gaps widen like a slowing reel.
            for (int i = 0; i <= 22; i++)
            {
                frameParent.Sequence(
                    frameParent.Delay(0.3f + GetSlotDelay(i), () =>
                    {
                        SetSkin(ItemsManager.GetRandomBikeData());
                        Events.OnBikeUnlockAnimationBlackSkinChanged();
                    }
                    ));
            }

            // The end phase follows at 0.3 + 0.006 × 25² = 4.05 seconds, just after the last swap.
            frameParent.Sequence(
                frameParent.Delay(0.3f + GetSlotDelay(23), () =>
                {
                    AnimateUnlockEndPhase();
                }
                ));

            float GetSlotDelay(int index)
            {
                float delayBase = 0.006f;
                return Mathf.Pow(index + 2, 2) * delayBase;
            }
        }

        protected void AnimateUnlockEndPhase()
        {
            SetEnabledView();
            // The real skin comes from the last cell shown, so currentViewedBikeIndex must point
            // at the unlocked cell.
            SetSkin(ItemsManager.GetBikeCellData(currentViewedBikeIndex).bikeData);

            Events.OnBikeUnlockAnimationSkinShowed();

            // Overshoots to 110% of the default x scale in 0.2 seconds, then settles back over 0.5
            // seconds.
            float overExtendedScale = 1.1f * bikeDefaultScale.x;

            frameParent.Sequence(
            frameParent.Scale(0.2f, overExtendedScale).SetEase(Ease.OutCubic),
                frameParent.Scale(0.5f, bikeDefaultScale.x, bikeDefaultScale.y, bikeDefaultScale.z).SetEase(Ease.OutCubic)
                );

            // After 1.2 seconds the frame bounces back to its default position over 0.8 seconds,
            // and the unlock-end event fires only after that move finishes.
            frameParent.Sequence(
                frameParent.Delay(1.2f),
                frameParent.Move(0.8f, bikeDefaultPosition).SetEase(Ease.OutBounce), 
                frameParent.Finish(() =>
                {
                    Events.OnBikeUnlockAnimationEnd();
                })
                );

            // Rotation back to default also starts at 1.2 seconds and runs alongside the move.
            frameParent.Sequence(
                frameParent.Delay(1.2f),
                frameParent.Rotate(0.5f,bikeDefaultRotation).SetEase(Ease.OutCubic)
                );
        }

    }
}
