/*
 * Shows one of three tutorial hint nodes (release, drag or press) on request events. Each show
 * request first hides instantly, activates only the matching node and fades in. Each hide request
 * fades out whatever is showing. Fades last 0.5 s under the id "fade" and ignore Time.timeScale,
 * so they still play if time is slowed or paused.
 */
namespace Telretor.Application.Screens {
    using Managers;
    using Telretor.Entities;

    public class TutorialHint : Screen {
        /// <summary>
        /// The shared id lets StopTween kill a running fade before a new one starts, so a fade-in
        /// and fade-out never run together.
        /// </summary>
        protected const string fadeSequenceName = "fade";
        public Node releaseNode;
        public Node dragNode;
        public Node pressNode;

        public override void Subscribe() {
            base.Subscribe();

            Events.TutorialReleaseHintShowRequest += OnTutorialReleaseHintShowRequest;
            Events.TutorialReleaseHintHideRequest += OnTutorialReleaseHintHideRequest;
            Events.TutorialDragHintShowRequest += OnTutorialDragHintShowRequest;
            Events.TutorialDragHintHideRequest += OnTutorialDragHintHideRequest;
            Events.TutorialFlipHintShowRequest += OnTutorialFlipHintShowRequest;
            Events.TutorialFlipHintHideRequest += OnTutorialFlipHintHideRequest;
        }

        public override void Unsubscribe() {
            base.Unsubscribe();

            Events.TutorialReleaseHintShowRequest -= OnTutorialReleaseHintShowRequest;
            Events.TutorialReleaseHintHideRequest -= OnTutorialReleaseHintHideRequest;
            Events.TutorialDragHintShowRequest -= OnTutorialDragHintShowRequest;
            Events.TutorialDragHintHideRequest -= OnTutorialDragHintHideRequest;
            Events.TutorialFlipHintShowRequest -= OnTutorialFlipHintShowRequest;
            Events.TutorialFlipHintHideRequest -= OnTutorialFlipHintHideRequest;
        }

        /// <summary>
        /// This replaces the base show behaviour entirely, since base.OnStartShowing is not called.
        /// Opacity is reset to 0 so each show starts transparent.
        /// </summary>
        protected override void OnStartShowing() {
            SetFade(0f);
            StopTween(fadeSequenceName);
            Sequence(Fade(0.5f, 1f).SetEase(DG.Tweening.Ease.OutSine)).SetId(fadeSequenceName).SetUpdate(true);
        }

        protected override void OnStartHiding() {
            // Hiding also skips the base behaviour and fades from the current opacity to 0 over
            // 0.5 s.
            StopTween(fadeSequenceName);
            Sequence(Fade(0.5f, 0f).SetEase(DG.Tweening.Ease.InSine)).SetId(fadeSequenceName).SetUpdate(true);
        }

        protected void OnTutorialReleaseHintShowRequest() {
            // Hiding instantly first lets a hint that is already on screen restart from
            // transparent with the new node.
            InstantHide();
            releaseNode.Activate();
            dragNode.Deactivate();
            pressNode.Deactivate();
            Show();
        }

        protected void OnTutorialReleaseHintHideRequest() {
            Hide();
        }

        protected void OnTutorialDragHintShowRequest() {
            InstantHide();
            releaseNode.Deactivate();
            dragNode.Activate();
            pressNode.Deactivate();
            Show();
        }

        protected void OnTutorialDragHintHideRequest() {
            Hide();
        }

        protected void OnTutorialFlipHintShowRequest() {
            InstantHide();
            releaseNode.Deactivate();
            dragNode.Deactivate();
            // The flip hint uses the press node.
            pressNode.Activate();
            Show();
        }

        protected void OnTutorialFlipHintHideRequest() {
            Hide();
        }
    }
}
