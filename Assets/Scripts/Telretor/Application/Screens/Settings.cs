/*
 * Settings screen that appears when the settings state fires. Each time it shows, it pops the
 * panel in with a scale tween and shows or hides the vibration toggle and privacy button according
 * to platform availability. It also lays out the no-ads and restore buttons through CheckAdState.
 * Successful purchase or restore callbacks disable ads through RemoveAD, which reruns CheckAdState
 * so the layout follows. Back hides the screen and returns to the previous state only once hiding
 * has finished.
 */
namespace Telretor.Application.Screens {
    using Entities;
    using Managers;
    using Platform;
    using System;
    using Telretor.Entities;

    public class Settings : Screen {
        public Button privacyButton;
        public ExtendedButton restoreButton;
        public ButtonNoAds noAdButton;
        public Node inAppContainer;
        public Node vibrationToggle;
        public Node foreground;

        public override void Subscribe() {
            base.Subscribe();

            Events.SettingsState += OnSettingsState;
        }

        public override void Unsubscribe() {
            base.Unsubscribe();

            Events.SettingsState -= OnSettingsState;
        }

        protected override void OnStartShowing() {
            base.OnStartShowing();

            // The scale is reset to 0 first so the panel grows from nothing on every show,
            // reaching 1 over 0.1 s with OutQuad.
            foreground.SetScale(0f);
            foreground.Sequence(foreground.Scale(0.1f, 1f).SetEase(DG.Tweening.Ease.OutQuad));

            if(Vibration.Available()) {
                vibrationToggle.Activate();
            } else {
                vibrationToggle.Deactivate();
            }

            if(Permissions.IsPrivacySettingsAvailable()) {
                privacyButton.Activate();
                // Interactions are re-enabled here because OnPrivacyButtonClicked may have left
                // them disabled when the screen was last closed within its one-second lockout.
                privacyButton.EnableInteractions();
            } else {
                privacyButton.Deactivate();
            }

            CheckAdState();
        }

        protected override void OnFinishShowing() {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding() {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding() {
            base.OnFinishHiding();
        }

        protected virtual void OnSettingsState() {
            Show();
        }

        public virtual void OnBackButtonClicked() {
            // The event is raised before hiding starts, and the state change waits for the hide
            // callback, so the previous state is not entered while this screen is still animating
            // out.
            Events.OnHideSetting();
            Hide(() => {
                StatesManager.ChangeStateToPrevious();
            });
        }

        public virtual void OnRestorePurchasesButtonClicked() {
            Purchases.Restore((result, id) => {
                // Only a completed restore with id "noads" removes ads, and completed restores of
                // other ids are ignored. Any result other than Completed shakes the restore
                // button.
                switch(result) {
                    case Purchases.Result.Completed:
                        switch(id) {
                            case "noads":
                                RemoveAD();
                                break;
                        }
                        break;
                    default:
                        restoreButton.Shake();
                        break;
                }
            });
        }

        public virtual void OnNoAdsButtonClicked() {
            Purchases.Purchase("noads", result => {
                // Only Canceled gives feedback here, so any other non-completed result does
                // nothing visible.
                switch(result) {
                    case Purchases.Result.Completed:
                        RemoveAD();
                        break;
                    case Purchases.Result.Canceled:
                        noAdButton.Shake();
                        break;
                }
            });
        }

        public virtual void OnPrivacyButtonClicked() {
            Permissions.ShowPrivacySettings();

            // The button is locked for one second after opening the privacy settings, so repeated
            // taps cannot open them again in quick succession.
            privacyButton.DisableInteractions();
            privacyButton.Sequence(
                privacyButton.Delay(1f),
                privacyButton.Finish(() => {
                    privacyButton.EnableInteractions();
                })
            );
        }

        public virtual void OnLeaderboardsButtonClicked() {
            Services.ShowLeaderboards();
        }

        private void CheckAdState() {
            // When the no-ads button is offered, the two buttons share the row: restore is
            // narrowed to 220, shifted to x = -115 and uses font size 40. Otherwise restore spans
            // 450 at x = 0 with font size 50. The ?. skips the font change if no ShadowText child
            // exists.
            if(noAdButton.IsAvailable()) {
                noAdButton.Activate();
                restoreButton.SetWidth(220f);
                restoreButton.SetPositionX(-115f);
                restoreButton.GetComponentInChildren<ShadowText>()?.SetFontSize(40);
            } else {
                noAdButton.Deactivate();
                restoreButton.SetWidth(450f);
                restoreButton.SetPositionX(0f);
                restoreButton.GetComponentInChildren<ShadowText>()?.SetFontSize(50);
            }
        }

        private void RemoveAD() {
            Ad.ChangeState(Ad.State.Disabled);

            // The layout is rechecked so the buttons reflect whatever noAdButton.IsAvailable
            // reports after ads are disabled.
            CheckAdState();
        }
    }
}
