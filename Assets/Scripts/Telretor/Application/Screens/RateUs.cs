using System;
using DG.Tweening;

using Telretor.Entities;
using Telretor.Application.Entities;
using Telretor.Platform;
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    public class RateUs : Screen
    {
        protected int starsCount;
        public Node foreground;
        public StripButton rateButton;
        public RateStarButton[] starsButtons;

        //- Override
        public override void Subscribe()
        {
            base.Subscribe();
            Events.RateUsPopupShowRequest += OnRateUsState;
        }
        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.RateUsPopupShowRequest -= OnRateUsState;
        }

        //- Protected
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            // Reset on every show so the rate button stays disabled until a star is picked again.
            starsCount = 0;
            rateButton.SetAvailability(false);
            foreground.SetScale(0.7f);
            foreground.Sequence(foreground.Scale(showingAnimationTime, 1d));
            // Pulses the stars in a cascade, with the i-th star starting at i × 0.3 s (the fourth
            // at 0.9 s). Delay(2d) spaces each repetition.
            Sequence(Finish(() =>
            {
                for (int i = 0; i < starsButtons.Length; i++)
                {
                    // Copied per iteration because the for-loop variable is shared, so every
                    // delayed lambda would otherwise see the final value of i.
                    int index = i;
                    Sequence(Delay(index * 0.3f, () => 
                    {
                        starsButtons[index].ScaleAnimation();
                    }));
                }
            }),
            Delay(2d), Loops());
        }
        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }
        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }
        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        protected virtual void OnRateUsState()
        {
            Show();
        }

        //- Public
        public virtual void OnBackButtonClicked()
        {
            Hide();
        }
        public virtual void OnRateUsButtonClicked()
        {
            // Zero means no star was chosen, so the press is ignored and the popup stays open.
            if (starsCount != 0)
            {
                // Only four or more stars open the store and persist ratingSet. Lower ratings just
                // close the popup.
                if (starsCount > 3)
                {
                    Media.OpenStore();
                    CounterManager.values.ratingSet = true;
                    CounterManager.Save();
                }
                Hide();
            }
        }
        public void OnStarsButtonClicked(int index)
        {
            // The index is used as a count: stars 0 to index−1 light up, so index 3 lights stars
            // 0, 1 and 2.
            starsCount = index;
            for (int i = 0; i < starsButtons.Length; i++)
            {
                starsButtons[i].SetButtonActivation(i < starsCount);
            }
            rateButton.SetAvailability(true);
        }
    }
}
