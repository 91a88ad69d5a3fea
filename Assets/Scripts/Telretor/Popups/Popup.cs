/*
 * Presentation subclass that runs the base show/hide behaviour and then reports each step to the
 * global Events as a popup notification. When showing or hiding finishes, it also sends the
 * concrete type name as an analytics event unless disableAnalyticsEvents is set.
 */
using UnityEngine;

using Telretor.Presentations;

namespace Telretor.Popups
{
    public class Popup : Presentation
    {
        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            Events.OnPopupStartShowing(this);
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();

            Events.OnPopupStartHiding(this);
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();

            Events.OnPopupFinishShowing(this);

            if (disableAnalyticsEvents == false)
            {
                Events.OnPopupShowed(GetType().Name);
            }
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();

            // By this point base.OnFinishHiding has already unlocked the buttons and called
            // Destroy, so handlers receive a popup that has been torn down.
            Events.OnPopupFinishHiding(this);

            if (disableAnalyticsEvents == false)
            {
                Events.OnPopupHidden(GetType().Name);
            }
        }
    }
}
