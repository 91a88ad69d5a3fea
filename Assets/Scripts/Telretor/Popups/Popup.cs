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

            Events.OnPopupStartHidding(this);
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

            Events.OnPopupFinishHidding(this);

            if (disableAnalyticsEvents == false)
            {
                Events.OnPopupHidden(GetType().Name);
            }
        }
    }
}
