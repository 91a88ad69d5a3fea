/*
 * Plays a single Idle animation, 0.15 s after the request, on the Spine graphic that matches a
 * rarity. Basic and unlisted rarities play nothing.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using Esoteric.Spine.Unity;
    using Telretor.Entities;
    using Telretor.Application.Managers;

    public class RaritySpine : Node
    {
        public SkeletonGraphic spineRare;
        public SkeletonGraphic spineUnique;
        public SkeletonGraphic spineEpic;
        public SkeletonGraphic spineLegendary;

        public void PlayAnimation(ItemsManager.BikeData.Rarity rarity)
        {
            switch (rarity)
            {
                case ItemsManager.BikeData.Rarity.Basic:
                    break;
                case ItemsManager.BikeData.Rarity.Unique:
                    PlaySpine(spineUnique);
                    break;
                case ItemsManager.BikeData.Rarity.Rare:
                    PlaySpine(spineRare);
                    break;
                case ItemsManager.BikeData.Rarity.Epic:
                    PlaySpine(spineEpic);
                    break;
                case ItemsManager.BikeData.Rarity.Legendary:
                    PlaySpine(spineLegendary);
                    break;
                default:
                    break;
            }
        }

        protected void PlaySpine(SkeletonGraphic spine)
        {
            Sequence(Delay(0.15f, () => 
            {
                // Clearing the tracks and returning to the setup pose restarts the animation from
                // its first frame even if it is already playing. Track 0 with loop set to false
                // plays it once.
                spine.AnimationState.ClearTracks();
                spine.Skeleton.SetToSetupPose();
                spine.AnimationState.SetAnimation(0, "Idle", false);
            }));
        }
        
    }

}
