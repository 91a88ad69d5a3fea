using DG.Tweening;
using Telretor.Entities;
using UnityEngine;
using static Telretor.Application.Managers.ItemsManager.BikeData;

namespace Telretor.Application.Entities {
    public class StoreTitleSpinesController : Node {
        public Spine[] topSpines;
        public Spine[] downSpines;
        public Spine lineSpine;

        Rarity topRatity;
        Rarity downRatity;

        protected override void OnEnable () {
            base.OnEnable ();

            Subscribe ();
        }

        protected override void OnDisable () {
            base.OnDisable ();

            Unsubscribe ();
        }

        public override void Subscribe () {
            base.Subscribe ();

            Events.StoreTopTitleChanged += OnStoreTopTitleChanged;
            Events.StoreDownTitleChanged += OnStoreDownTitleChanged;
        }

        public override void Unsubscribe () {
            base.Unsubscribe ();

            Events.StoreTopTitleChanged -= OnStoreTopTitleChanged;
            Events.StoreDownTitleChanged -= OnStoreDownTitleChanged;
        }

        void OnStoreTopTitleChanged (Rarity rarity) {
            topRatity = rarity;
            ChangeSpines ();
        }

        void OnStoreDownTitleChanged (Rarity rarity) {
            downRatity = rarity;
            ChangeSpines ();
        }

        void ChangeSpines () {
            StopDownSpine ();
            StopTween ("spine", false);
            Sequence (
                Finish (() => {
                    ChangeTopSpine ();
                }),
                Delay (1.3f),
                Finish (() => {
                    ChangeDownSpine ();
                }),
                Name ("spine")
            );
        }

        void ChangeTopSpine () {
            for (int i = 0; i < topSpines.Length; i++) {
                Spine spine = topSpines[i];

                spine.StopAnimations ();
                spine.Reset ();

                if (i == (int)topRatity) {
                    spine.StartAnimation ("Idle", true);
                }
            }
        }

        void ChangeDownSpine () {
            for (int i = 0; i < downSpines.Length; i++) {
                Spine spine = downSpines[i];

                spine.StopAnimations ();
                spine.Reset ();

                if (i == (int)downRatity) {
                    spine.StartAnimation ("Idle", true);
                }
            }

            lineSpine.StopAnimations ();
            lineSpine.Reset ();
            lineSpine.StartAnimation ("Idle", true);
        }

        void StopDownSpine () {
            for (int i = 0; i < downSpines.Length; i++) {
                Spine spine = downSpines[i];

                spine.StopAnimations ();
                spine.Reset ();
            }

            lineSpine.StopAnimations ();
            lineSpine.Reset ();
        }
    }
}
