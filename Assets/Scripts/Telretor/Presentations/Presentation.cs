/*
 * Base class for UI presentations that are created on Show and destroyed on Hide, with optional
 * timed transitions. Show creates the node and runs OnStartShowing. Then, after
 * showingAnimationTime or at once, it runs OnFinishShowing and the show callback. Hide cancels the
 * named showing delay and runs OnStartHiding. After hidingAnimationTime it runs OnFinishHiding,
 * which unlocks and destroys the node, followed by the hide callback. During transitions, the
 * child Buttons collected when showing starts can be locked so they ignore input. Subclasses
 * override the four On* hooks and must call base to keep locking, button collection and
 * destruction.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;

using Telretor.Entities;

namespace Telretor.Presentations
{
    public abstract class Presentation : Node, IRemovable
    {
        /// <summary>
        /// Read by Popup and Screen to skip their type-name analytics events.
        /// </summary>
        [Header("Presentation settings")]
        public bool disableAnalyticsEvents;
        /// <summary>
        /// When set, buttons stay locked from the start of showing until showing finishes.
        /// </summary>
        public bool shouldLockContentOnStartShowing;
        
        [Header("Presentation settings")]
        public int orderInParent;
        [Header("Presentation settings")]
        [Range(0f, 10f)] public float showingAnimationTime;
        [Range(0f, 10f)] public float hidingAnimationTime;

        /// <summary>
        /// Callbacks are kept in fields so the delayed completion invokes whatever callback is
        /// stored when the delay ends.
        /// </summary>
        protected Action showAction;
        protected Action hideAction;
        
        /// <summary>
        /// Filled when showing starts and used by lock and unlock. It includes buttons on inactive
        /// children.
        /// </summary>
        private readonly List<Button> _interactableButtons = new List<Button>();

        private bool contentLocked;

        /// <summary>
        /// Shared name that links the showing delay to the StopTween call in Hide.
        /// </summary>
        private string showingTweenName { get { return "showingAnimation"; } }

        public void Show(Action action)
        {
            // If the presentation already exists, no transition runs; only the callback is
            // invoked, immediately.
            if (isCreated == false)
            {
                showAction = action;

                Create(true);

                OnStartShowing();

                if (showingAnimationTime > 0f)
                {
                    // The delay is named so Hide can cancel it by that name before starting to
                    // hide.
                    Sequence(Delay(showingAnimationTime, () =>
                    {
                        OnFinishShowing();

                        if (showAction != null)
                        {
                            showAction();
                        }
                    }), Name(showingTweenName));
                }
                else
                {
                    OnFinishShowing();
                    
                    if (showAction != null)
                    {
                        showAction();
                    }
                }
            }
            else
            {
                if (action != null)
                {
                    action();
                }
            }
        }

        public void Show()
        {
            Show(null);
        }

        public void Hide(Action action)
        {
            // If nothing has been created, Hide does nothing and, unlike Show, never calls the
            // callback.
            if (isCreated)
            {
                StopTween(showingTweenName, false);

                hideAction = action;

                OnStartHiding();

                if (hidingAnimationTime > 0f)
                {
                    // The hiding delay has no name, so nothing here cancels it once started.
                    Sequence(Delay(hidingAnimationTime, () =>
                    {
                        OnFinishHiding();
                        
                        if (hideAction != null)
                        {
                            hideAction();
                        }
                    }));
                }
                else
                {
                    OnFinishHiding();
                    
                    if (hideAction != null)
                    {
                        hideAction();
                    }
                }
            }
        }

        public void Hide()
        {
            Hide(null);
        }

        /// <summary>
        /// Runs both hiding hooks back to back, with no delay and no callback.
        /// </summary>
        public void InstantHide()
        {
            if (isCreated)
            {
                OnStartHiding();
                OnFinishHiding();
            }
        }

        /// <summary>
        /// Runs both showing hooks back to back, with no delay and no callback.
        /// </summary>
        public void InstantShow()
        {
            if (isCreated == false)
            {
                Create(true);

                OnStartShowing();
                OnFinishShowing();
            }
        }

        /// <summary>
        /// Chooses between hiding and showing from isCreated; the same callback goes to whichever
        /// runs.
        /// </summary>
        public virtual void Toggle(Action action = null)
        {
            if (isCreated)
            {
                Hide(action);
            }
            else
            {
                Show(action);
            }
        }

        protected virtual void OnStartShowing()
        {
            // Buttons are re-collected on every show so children added since the last show are
            // included.
            CollectInteractableButtons();

            if (shouldLockContentOnStartShowing && contentLocked == false)
            {
                LockContent();
            }
        }

        protected virtual void OnStartHiding()
        {
            // Hiding always locks the buttons, so they cannot be pressed during the hide
            // animation.
            if (contentLocked == false)
            {
                LockContent();
            }
        }

        protected virtual void OnFinishShowing()
        {
            if (contentLocked)
            {
                UnlockContent();
            }
        }

        /// <summary>
        /// Buttons are re-enabled before Destroy, so a reused presentation does not start with
        /// disabled buttons.
        /// </summary>
        protected virtual void OnFinishHiding()
        {
            UnlockContent();
            Destroy();
        }

        private void LockContent()
        {
            contentLocked = true;

            LockButtons();
        }

        private void UnlockContent()
        {
            contentLocked = false;

            UnlockButtons();
        }

        protected virtual bool IsContentLocked()
        {
            return contentLocked;
        }

        private void LockButtons()
        {
            for (int a = 0, b = _interactableButtons.Count; a < b; a++)
            {
                _interactableButtons[a].DisableInteractions();
            }
        }

        private void UnlockButtons()
        {
            for (int a = 0, b = _interactableButtons.Count; a < b; a++)
            {
                _interactableButtons[a].EnableInteractions();
            }
        }

        protected virtual void CollectInteractableButtons()
        {
            // Clearing first keeps repeated shows from adding the same buttons twice.
            ClearInteractableButtons();

            var buttons = GetComponentsInChildren<Button>(true);

            for (int a = 0, b = buttons.Length; a < b; a++)
            {
                _interactableButtons.Add(buttons[a]);
            }
        }

        protected virtual void ClearInteractableButtons()
        {
            _interactableButtons.Clear();
        }
    }
}
