/*
 * Places level pieces (roads, content, decorations and the finish piece) along the z axis at a
 * shared generation position, and removes pieces that fall behind the camera. Every generator
 * subscribes to the global Events in its constructor, so each request event reaches all created
 * generators. GeneratorRoad hands the length of its last road to GenerationManager.AdvancePosition
 * and sets the current generation type from that road, and the content and decoration generators
 * pick from that type's sets. After a successful level, each generator saves the types and order
 * of its still active pieces and recreates them on later generate requests before returning to
 * random picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities {
    public abstract class Generator {
        /// <summary>
        /// Piece most recently placed; GeneratorRoad reads its length when handling an update
        /// request.
        /// </summary>
        protected GenerationItem latestGeneratedItem;
        /// <summary>
        /// Set on each level finish; while true, generate requests recreate pieces from
        /// generationItems instead of picking at random.
        /// </summary>
        protected bool isPreviousLevelSucceed;
        /// <summary>
        /// Active pieces collected after a successful level, sorted by ascending z and consumed
        /// from the front, one per generate request.
        /// </summary>
        protected List<GenerationItem> generationItems;
        /// <summary>
        /// Queue of tutorial piece types, filled by LoadTutorial and consumed from the front; it
        /// stays null in subclasses that do not override LoadTutorial.
        /// </summary>
        protected List<Type> tutorialItems;

        /// <summary>
        /// Subscribing in the constructor means a generator handles events from the moment it is
        /// created.
        /// </summary>
        public Generator () {
            Subscribe ();
        }

        protected virtual void Subscribe () {
            Events.Reset += OnReset;
            Events.LevelFinished += OnLevelFinished;
            Events.GenerationGenerateRequest += OnGenerationGenerateRequest;
            Events.GenerationUpdateRequest += OnGenerationUpdateRequest;
            Events.GenerationClearRequest += OnGenerationClearRequest;
        }

        /// <summary>
        /// The tutorial queue is refilled on each reset, so every tutorial run starts again from
        /// the first scripted piece.
        /// </summary>
        protected virtual void OnReset () {
            if (LevelsManager.isTutorial) {
                LoadTutorial ();
            }
        }

        protected virtual void OnLevelFinished () {
            isPreviousLevelSucceed = LevelsManager.currentLevelSucceed;

            if (isPreviousLevelSucceed) {
                ProcessGeneratedItemsAfterFinish ();
            }
        }

        /// <summary>
        /// Example: after a win with three saved pieces, the first three requests recreate them;
        /// the fourth finds the list empty, clears the flag and recurses once into GenerateRegular,
        /// which then serves the rest of the level.
        /// </summary>
        protected virtual void OnGenerationGenerateRequest () {
            if (isPreviousLevelSucceed) {
                if (generationItems.Count > 0) {
                    GenerateAfterComplete ();
                } else {
                    isPreviousLevelSucceed = false;
                    OnGenerationGenerateRequest ();
                }
            } else {
                GenerateRegular ();
            }
        }

        protected abstract void OnGenerationClearRequest ();

        protected virtual void OnGenerationUpdateRequest () {

        }

        protected virtual void LoadTutorial () {

        }

        /// <summary>
        /// Distance behind the camera past which pieces are cleared; subclasses may override it.
        /// </summary>
        protected virtual float GetClearDistance () {
            return 10.0f;
        }

        protected virtual void GenerateRegular () {
        }

        /// <summary>
        /// A fresh pooled element of the saved piece's type is created; the saved instance itself
        /// is used only for its type.
        /// </summary>
        protected virtual void GenerateAfterComplete () {
            latestGeneratedItem = PoolsManager.CreateElement (generationItems[0].GetType ()) as GenerationItem;
            generationItems.RemoveAt (0);
            latestGeneratedItem.SetPositionZ (GenerationManager.GetPosition ());
        }

        /// <summary>
        /// The array entries serve only as type templates: a random entry is picked and a pooled
        /// element of its type is created.
        /// </summary>
        protected virtual GenerationItem GenerateItem (GenerationItem[] items) {
            return PoolsManager.CreateElement (items.Random ().GetType ()) as GenerationItem;
        }

        /// <summary>
        /// Returns null once the queue is empty; the subclasses check the count before calling.
        /// </summary>
        protected virtual GenerationItem GenerateTutorialItem () {
            if (tutorialItems.Count > 0) {
                Type type = tutorialItems[0];
                tutorialItems.RemoveAt (0);

                return PoolsManager.CreateElement (type) as GenerationItem;
            }

            return default (GenerationItem);
        }

        /// <summary>
        /// Example: camera at z 100 with clear distance 10 gives depth 90; a piece at z 70 of
        /// length 15 ends at 85 and is destroyed, while one of length 25 ends at 95 and stays.
        /// </summary>
        protected virtual void ClearItems<T> () where T : Element {
            float depth = CameraManager.camera.GetPositionZ () - GetClearDistance ();

            foreach (T current in PoolsManager.GetPoolsActiveElements<T> ()) {
                if (current.GetPositionZ () + current.GetLength () < depth) {
                    current.Destroy ();
                }
            }
        }

        protected virtual void ProcessGeneratedItemsAfterFinish () {

        }

        /// <summary>
        /// Sorting by ascending z makes the recreated pieces come back in the order they appeared
        /// along the track.
        /// </summary>
        protected virtual void ProcessGeneratedItemsAfterFinish<T> () where T : GenerationItem {
            generationItems = PoolsManager.GetPoolsActiveElements<T> ().ToList<GenerationItem> ();
            generationItems.Sort ((object1, object2) => (object1.transform.position.z > object2.transform.position.z) ? 1 : -1);
        }
    }

    public class GeneratorContent : Generator {
        /// <summary>
        /// Used instead of the configured margins while LevelsManager.isTutorial is set.
        /// </summary>
        const float tutorialGenerationStartEpsilon = 20.0f;
        const float tutorialGenerationFinishEpsilon = 30.0f;

        /// <summary>
        /// Within this distance before the level end, only contentsAllowedNearFinish may be picked.
        /// </summary>
        float rampsNearFinishRestrictedDistance { get { return SettingsManager.application.generationRampsNearFinishRestrictedDistance; } }

        protected override void OnGenerationGenerateRequest () {
            // No content is placed before the start margin, so the level opens with an empty
            // stretch.
            if (GenerationManager.GetPosition () < GetGenerationStartEpsilon ()) {
                return;
            }

            // Skips a window around the finish: with level length 500, finish margin 30 and start
            // margin 20, positions strictly between 460 and 520 get no content.
            if (GenerationManager.GetPosition () > LevelsManager.GetLevelLength () - GetGenerationFinishEpsilon () - 10.0f && GenerationManager.GetPosition () < LevelsManager.GetLevelLength () + GetGenerationStartEpsilon ()) {
                return;
            }

            base.OnGenerationGenerateRequest ();
        }

        protected override void OnGenerationClearRequest () {
            ClearItems<Content> ();
        }

        protected override void LoadTutorial () {
            tutorialItems = new List<Type> ();
            tutorialItems.Add (typeof (ContentTutorial1));
            tutorialItems.Add (typeof (ContentTutorial2));
            tutorialItems.Add (typeof (ContentTutorial3));
        }

        protected override void GenerateRegular () {
            base.GenerateRegular ();

            GenerationItem[] items;

            if (GenerationManager.GetPosition () > LevelsManager.GetLevelLength () - rampsNearFinishRestrictedDistance) {
                items = GenerationManager.GetCurrentType ().contentsAllowedNearFinish;
            } else {
                items = GenerationManager.GetCurrentType ().contents;
            }

            // An empty set places nothing and leaves latestGeneratedItem unchanged.
            if (items.Length != 0) {
                latestGeneratedItem = GenerateItem (items);
                latestGeneratedItem.SetPositionZ (GenerationManager.GetPosition ());
            }
        }

        protected override GenerationItem GenerateItem (GenerationItem[] items) {
            // isTutorial is tested first, so the queue is read only in tutorial mode, where
            // OnReset fills it.
            if (LevelsManager.isTutorial && tutorialItems.Count > 0) {
                return GenerateTutorialItem ();
            } else {
                return PoolsManager.CreateElement (items.Random ().GetType ()) as GenerationItem;
            }
        }

        /// <summary>
        /// Content is cleared farther behind the camera than the base 10 units.
        /// </summary>
        protected override float GetClearDistance () {
            return 50.0f;
        }

        protected virtual float GetGenerationStartEpsilon () {
            if (LevelsManager.isTutorial) {
                return tutorialGenerationStartEpsilon;
            }

            return SettingsManager.application.generationContentStartEpsilon;
        }

        protected virtual float GetGenerationFinishEpsilon () {
            if (LevelsManager.isTutorial) {
                return tutorialGenerationFinishEpsilon;
            }

            return SettingsManager.application.generationContentFinishEpsilon;
        }

        /// <summary>
        /// Only content still ahead of the camera is kept for recreation; pieces the player already
        /// passed are dropped.
        /// </summary>
        protected override void ProcessGeneratedItemsAfterFinish () {
            base.ProcessGeneratedItemsAfterFinish ();

            ProcessGeneratedItemsAfterFinish<Content> ();

            GenerationItem[] items = generationItems.ToArray ();

            generationItems.Clear ();

            foreach (GenerationItem gi in items) {
                if (gi.GetPositionZ () > CameraManager.camera.GetPositionZ ()) {
                    generationItems.Add (gi);
                }
            }
        }
    }

    public class GeneratorDecoration : Generator {
        protected List<Decoration> decorations;

        protected override void OnGenerationClearRequest () {
            ClearItems<Decoration> ();
        }

        /// <summary>
        /// Decoration11 is listed twice, so the tutorial opens with two of them.
        /// </summary>
        protected override void LoadTutorial () {
            tutorialItems = new List<Type> ();
            tutorialItems.Add (typeof (Decoration11));
            tutorialItems.Add (typeof (Decoration11));
            tutorialItems.Add (typeof (Decoration21));
            tutorialItems.Add (typeof (Decoration31));
        }

        /// <summary>
        /// Unlike content, a decoration is placed on every regular request, with no near-finish
        /// restriction or empty-set check.
        /// </summary>
        protected override void GenerateRegular () {
            base.GenerateRegular ();

            GenerationItem[] items = GenerationManager.GetCurrentType ().decorations;

            latestGeneratedItem = GenerateItem (items);
            latestGeneratedItem.SetPositionZ (GenerationManager.GetPosition ());
            latestGeneratedItem.Combine ();
        }

        protected override GenerationItem GenerateItem (GenerationItem[] items) {
            if (LevelsManager.isTutorial && tutorialItems.Count > 0) {
                return GenerateTutorialItem ();
            } else {
                return PoolsManager.CreateElement (items.Random ().GetType ()) as GenerationItem;
            }
        }

        protected override void ProcessGeneratedItemsAfterFinish () {
            base.ProcessGeneratedItemsAfterFinish ();

            ProcessGeneratedItemsAfterFinish<Decoration> ();
        }
    }

    /// <summary>
    /// Places one finish piece per reset, at the level end.
    /// </summary>
    public class GeneratorFinish : Generator {
        protected bool generated;

        protected float generationFinishEpsilon { get { return SettingsManager.application.generationFinishEpsilon; } }

        /// <summary>
        /// Replaces the base reset, so no tutorial queue is loaded; it only clears the flag so the
        /// next level gets its finish piece.
        /// </summary>
        protected override void OnReset () {
            generated = false;
        }

        /// <summary>
        /// Replaces the base replay logic: the piece is created once the generation position
        /// reaches the level length minus the margin, and is placed at the level length itself
        /// rather than at the generation position.
        /// </summary>
        protected override void OnGenerationGenerateRequest () {
            if (!generated && GenerationManager.GetPosition () >= LevelsManager.GetLevelLength () - generationFinishEpsilon) {
                generated = true;
                latestGeneratedItem = PoolsManager.CreateElement<GenerationItemFinish> ();
                latestGeneratedItem.SetPositionZ (LevelsManager.GetLevelLength ());
                latestGeneratedItem.Combine ();
            }
        }

        protected override void OnGenerationClearRequest () {
            ClearItems<GenerationItemFinish> ();
        }
    }

    public class GeneratorRoad : Generator {
        /// <summary>
        /// Needs latestGeneratedItem to hold a road, so a road must have been generated before the
        /// first update request.
        /// </summary>
        protected override void OnGenerationUpdateRequest () {
            GenerationManager.AdvancePosition (latestGeneratedItem.GetLength ());
        }

        protected override void OnGenerationClearRequest () {
            ClearItems<Road> ();
        }

        /// <summary>
        /// Road1 is listed twice, so the tutorial opens with two of them.
        /// </summary>
        protected override void LoadTutorial () {
            tutorialItems = new List<Type> ();
            tutorialItems.Add (typeof (Road1));
            tutorialItems.Add (typeof (Road1));
            tutorialItems.Add (typeof (Road2));
            tutorialItems.Add (typeof (Road3));
        }

        protected override void GenerateRegular () {
            base.GenerateRegular ();

            latestGeneratedItem = GenerateItem ();
            latestGeneratedItem.SetPositionZ (GenerationManager.GetPosition ());
            latestGeneratedItem.Combine ();

            // Sets the generation type that the content and decoration generators read through
            // GenerationManager.GetCurrentType.
            UpdateGenerator ();
        }

        protected GenerationItem GenerateItem () {
            if (LevelsManager.isTutorial && tutorialItems.Count > 0) {
                return GenerateTutorialItem ();
            } else {
                // Outside the tutorial, a random Road pool is picked and asked to create its
                // element.
                return PoolsManager.GetPools<Road> ().ToList ().Random ().Create () as GenerationItem;
            }
        }

        protected override void ProcessGeneratedItemsAfterFinish () {
            base.ProcessGeneratedItemsAfterFinish ();

            ProcessGeneratedItemsAfterFinish<Road> ();
        }

        protected virtual void UpdateGenerator () {
            // Maps the concrete road type to a generation type through GenerationManager.GetType.
            GenerationManager.SetCurrentType (GenerationManager.GetType (latestGeneratedItem.GetType ()));
        }
    }
}
