/*
 * Shows the rarity of the store's top and bottom titles by starting the Idle animation on the
 * spine whose index matches each rarity. A change to either title reruns the whole sequence: the
 * bottom spines and the line are stopped at once, the top spines switch immediately, and the
 * bottom spines and line restart 1.3 seconds later.
 */
using DG.Tweening;
using Telretor.Entities;
using UnityEngine;
using static Telretor.Application.Managers.ItemsManager.BikeData;

namespace Telretor.Application.Entities {
    public class StoreTitleSpinesController : Node {
        public Spine[] topSpines;
        public Spine[] downSpines;
        public Spine lineSpine;

        Rarity topRarity;
        Rarity downRarity;

        /// <summary>
        /// Handlers are attached in OnEnable and removed in OnDisable, so title changes are handled
        /// only while the object is active.
        /// </summary>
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
            topRarity = rarity;
            ChangeSpines ();
        }

        void OnStoreDownTitleChanged (Rarity rarity) {
            downRarity = rarity;
            ChangeSpines ();
        }

        void ChangeSpines () {
            StopDownSpine ();
            // A sequence left from an earlier change is stopped by its name, so its delayed bottom
            // step does not also run after this one.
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

                // The rarity's integer value is the index into topSpines; a value past the array
                // end leaves every top spine stopped.
                if (i == (int)topRarity) {
                    spine.StartAnimation ("Idle", true);
                }
            }
        }

        void ChangeDownSpine () {
            for (int i = 0; i < downSpines.Length; i++) {
                Spine spine = downSpines[i];

                spine.StopAnimations ();
                spine.Reset ();

                if (i == (int)downRarity) {
                    spine.StartAnimation ("Idle", true);
                }
            }

            // The line spine is restarted together with the bottom spines on every change.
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
