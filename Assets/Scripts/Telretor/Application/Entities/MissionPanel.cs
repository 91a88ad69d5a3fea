/*
 * Shows one mission's description, reward, progress text and two progress bars, and animates the
 * progress gained since the panel last showed it. UpdateMission must be called first, because it
 * stores the mission that AnimateProgressBar and AnimateComplete read and draws both bars at the
 * last shown value. AnimateProgressBar then either snaps to the final look or tweens the current
 * bar and returns how long that takes. When the mission is complete it chains AnimateComplete,
 * which swaps the gem icon for a check icon, collapses the bar, and grants and saves the reward.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using DG.Tweening;
    using Telretor.Entities;
    using Telretor.Managers;
    using Telretor.Application.Managers;
    using Text = Telretor.Entities.Text;

    public class MissionPanel : Node, IPoolable
    {
        public Node background;
        public Text description;
        public Text rewardText;
        public Node progressBarBackground;
        public Node progressBarCurrent;
        public Node progressBarPrevious;
        public Node progressBarHighlight;
        public Text progressText;
        public Node gemIcon;
        public Spine checkIcon;
        public Color activeColor;
        public Color completedColor;

        public MissionsManager.Mission currentMission;
        
        protected override void OnEnable()
        {
            base.OnEnable();

            // The completion flash starts invisible each time the panel is enabled.
            progressBarHighlight.SetFade(0);
        }

        public virtual float AnimateProgressBar(float delay, bool isComplete, bool animate)
        {
            if(!animate)
            {
                // Without animation only the previous bar is set, to the current ratio. The
                // completed layout matches UpdateMission's finished branch. The reward is granted
                // here only while rewardReceived is false.
                progressBarPrevious.SetProgress(currentMission.currentValue / currentMission.reachValue);

                if (isComplete)
                {
                    gemIcon.Destroy();
                    checkIcon.Create(true);
                    checkIcon.Reset();
                    checkIcon.StartAnimation("Lock", true);
                    background.SetColor(completedColor);
                    progressBarBackground.SetScale(0);
                    description.SetPositionY(-2);

                    if(!currentMission.rewardReceived)
                    {
                        currentMission.ReceiveReward();
                        CounterManager.Save();
                    }
                }

                // Zero tells the caller that no animation time is needed.
                return 0;
            }

            // The tween length in seconds is the fraction of the goal gained. With reachValue 10,
            // lastShownValue 2 and currentValue 7, the bar runs for 0.5 s from 2 to 7.
            float valueDifference = (currentMission.currentValue - currentMission.lastShownValue);
            float duration = valueDifference / currentMission.reachValue;

            progressBarCurrent.Sequence(progressBarCurrent.Delay(delay, () => 
            {
                if(valueDifference > 0)
                {
                    // The start event fires only when there is real gain, and it passes the gained
                    // fraction, 0.5 in the example.
                    Events.OnMissionProgressbarStarted(valueDifference / currentMission.reachValue);
                }
            }),
                     progressBarCurrent.Value(duration, currentMission.lastShownValue, currentMission.currentValue, x => { progressBarCurrent.SetProgress(x / currentMission.reachValue); }).SetEase(Ease.InSine));

            // Storing the shown value at once means a later call animates only progress made after
            // this one.
            currentMission.lastShownValue = currentMission.currentValue;
            // Continuing the example: 0.5 + 0.15 = 0.65. Completion then starts at delay + 0.75
            // and the returned total becomes 1.25.
            duration += 0.15f;

            if (isComplete)
            {
                AnimateComplete(duration + delay + 0.1f);
                duration += 0.6f;
            }

            return duration;
        }

        public virtual void AnimateComplete(float delay = 0)
        {
            // Everything runs after the given delay. The highlight flashes in for 0.15 s and out
            // for 0.1 s. At 0.4 s the bar background shrinks, the description slides to y = -2,
            // the background recolours and the gem icon shrinks and is destroyed. At 0.6 s the
            // check icon plays Idle and the completion request is raised.
            Sequence(Delay(delay, () => 
            {
                progressBarHighlight.Sequence(progressBarHighlight.Fade(0.15f, 1.0f), progressBarHighlight.Fade(0.1f, 0));
                progressBarBackground.Sequence(progressBarBackground.Delay(0.4f), progressBarBackground.Scale(0.1f, 0).SetEase(Ease.OutQuad));
                description.Sequence(description.Delay(0.4f), description.Move(0.2f, description.GetPositionX(), -2, 0).SetEase(Ease.OutQuad));
                background.Sequence(background.Delay(0.4f), background.Color(0.2f, completedColor));
                gemIcon.Sequence(gemIcon.Delay(0.4f), gemIcon.Scale(0.2f, 0), gemIcon.Finish(()=>{ gemIcon.Destroy(); }));
                
                
                checkIcon.Create(true);
                checkIcon.StopAnimations();
                checkIcon.Reset();
                checkIcon.Sequence(checkIcon.Delay(0.6f, ()=>{ checkIcon.StartAnimation("Idle"); Events.OnMissionCompleteRequest(); }));

                AnimateGems();

                // The reward is granted and counters are saved 0.5 s after the completion begins.
                Sequence(Delay(0.5f, () => 
                {
                    currentMission.ReceiveReward();
                    CounterManager.Save();
                }));
            }));
        }

        protected virtual void AnimateGems()
        {
            // Raises the gem particle request with the gem icon as its node. Subclasses can
            // override this to change the effect.
            Events.OnGemsParticleNodeRequest(gemIcon);
        }

        public virtual void UpdateMission(MissionsManager.Mission mission)
        {
            currentMission = mission;

            progressText.SetData(mission.currentValue.ToString("0"), mission.reachValue.ToString("0"));
            rewardText.SetData(mission.reward.ToString("0"));
            // The mission description is a format string whose {0} receives the goal value.
            description.SetText(string.Format(mission.description, mission.reachValue));

            // Both bars start at the last shown ratio, so a following AnimateProgressBar call
            // animates from that point.
            progressBarPrevious.SetProgress(mission.lastShownValue / mission.reachValue);
            progressBarCurrent.SetProgress(mission.lastShownValue / mission.reachValue);

            // Only a completed mission whose reward has already been received gets the finished
            // layout. A completed mission still owed its reward keeps the active look, so its
            // completion can still be animated.
            if (mission.completed && mission.rewardReceived)
            {
                gemIcon.Destroy();
                checkIcon.Create(true);
                checkIcon.Reset();
                checkIcon.StartAnimation("Lock", true);
                background.SetColor(completedColor);
                progressBarBackground.SetScale(0);
                description.SetPositionY(-2);
            }
            else
            {
                gemIcon.Create(true);
                gemIcon.SetScale(1);
                checkIcon.Destroy();

                background.SetColor(activeColor);
                progressBarBackground.SetScale(1);
                description.SetPositionY(20);
            }
        }
    }

}
