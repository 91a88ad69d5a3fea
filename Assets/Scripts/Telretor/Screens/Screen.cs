/*
 * Presentation subclass that runs the base show/hide behaviour and then reports each step to the
 * global Events as a screen notification. When showing or hiding finishes, it also sends the
 * concrete type name as an analytics event unless disableAnalyticsEvents is set.
 */
namespace Telretor.Screens
{
    public class Screen : Presentations.Presentation
    {
        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            Events.OnScreenStartShowing(this);
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();

            Events.OnScreenStartHiding(this);
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();

            Events.OnScreenFinishShowing(this);

            if (disableAnalyticsEvents == false)
            {
                Events.OnScreenShowed(GetType().Name);
            }
        }

        protected override void OnFinishHiding()
        {
            // The base call unlocks the buttons and destroys the node before the screen events
            // below are raised.
            base.OnFinishHiding();

            Events.OnScreenFinishHiding(this);
            
            if (disableAnalyticsEvents == false)
            {
                Events.OnScreenHidden(GetType().Name);
            }
        }
    }
}
