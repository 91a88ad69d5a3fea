using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Esoteric.Spine.Unity;
using DG.Tweening;
using Coffee.UIEffects;
using Esoteric.UIGradient;

using Telretor.Entities;
using Telretor.Managers;
using Telretor.Screens;
using Telretor.Platform;
using Telretor.Application.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    /// <summary>
    /// Mission list screen. The label and buttons under the list depend on the state it was opened
    /// from.
    /// </summary>
    public class Missions : Screen
    {
        public Node parent;
        public Node missionsParent;
        public Node mainLabel;
        public Text timeLeftText;
        public Node timerParent;
        public Node buttonOK;
        public Node nextText;
        public Node okText;
        public ExtendedButton newMissionsButton;
        public Button noThanksButton;

        //- Override
        public override void Subscribe()
        {
            Events.MissionsState += OnMissionsState;
            Events.MissionsReset += OnMissionReset;
        }

        public override void Unsubscribe()
        {
            Events.MissionsState -= OnMissionsState;
            Events.MissionsReset -= OnMissionReset;
        }

        //- Protected
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            nextText.Deactivate();
            okText.Deactivate();
            // Shows "Next" after a lost or completed race, and "OK" otherwise.
            if (StatesManager.previousState == StatesManager.State.Lose || StatesManager.previousState == StatesManager.State.Complete)
            {
                nextText.Activate();
            }
            else
            {
                okText.Activate();
            }
            Events.OnMissionsShown();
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

        protected virtual void OnMissionsState()
        {
            Show();
            
            UpdateInfo();
            AnimateShow();
        }
        protected virtual void OnMissionReset()
        {
            UpdateInfo();
            if (!buttonOK.isActiveAndEnabled)
            {
                buttonOK.Activate();
            }
            // The shown event is raised again only while this screen is the current state.
            if (StatesManager.currentState == StatesManager.State.Missions)
            {
                Events.OnMissionsShown();
            }
        }

        //- Public
        public virtual void OnNextButtonClicked()
        {
            Events.OnMissionNextButtonClicked();
            MissionsManager.Save();
            CounterManager.Save();

            // Opened from None, Menu or MenuTutorial, the screen goes back to Menu. From anywhere
            // else, it goes on to Finish.
            switch (StatesManager.previousState)
            {
                case StatesManager.State.None:
                case StatesManager.State.Menu:
                case StatesManager.State.MenuTutorial:
                    Hide(() =>
                    {
                        StatesManager.ChangeState(StatesManager.State.Menu);
                    });
                    break;
                default:
                    Hide(() =>
                    {
                        StatesManager.ChangeState(StatesManager.State.Finish);
                    });
                    break;
            }
        }
        public void OnNewMissionsButtonClicked()
        {
            // On success the missions are replaced and the choice buttons give way to OK. On
            // failure the button shakes; other results do nothing.
            Ad.Show(Ad.Type.Interstitial, (Ad.Result result) =>
            {
                if (result == Ad.Result.Succeed)
                {
                    MissionsManager.ResetMissions();
                    newMissionsButton.Deactivate();
                    noThanksButton.Deactivate();
                    buttonOK.Activate();
                }
                else if (result == Ad.Result.Failed)
                {
                    newMissionsButton.Shake();
                }
            });
        }

        //- Public Virtual
        public virtual void AnimateShow()
        {
            float delayTime = 0.25f;
            bool hasAnimatedMissions = false;
            // Rewards are animated unless the screen was opened from Menu; MenuTutorial still
            // animates them.
            bool animateReward = StatesManager.previousState != StatesManager.State.Menu;

            parent.SetFade(0d);
            parent.Sequence(parent.Fade(0.15f, 1d)
                .SetEase(Ease.OutQuad));
            foreach (var item in missionPanels)
            {
                // Each panel whose value has not gone below its last shown value animates. The
                // returned duration is added to delayTime, so panels animate one after another
                // starting at 0.25 s.
                if (item.currentMission.currentValue >= item.currentMission.lastShownValue)
                {
                    bool showRewardReceived = item.currentMission.completed && !item.currentMission.rewardReceived;
                    hasAnimatedMissions = true;
                    delayTime += item.AnimateProgressBar(delayTime, showRewardReceived, animateReward);
                }
            }

            if (hasAnimatedMissions && animateReward)
            {
                // When rewards were animated, there is an extra 0.3 s pause before OK scales in at
                // the total delay.
                delayTime += 0.3f;
            }

            newMissionsButton.Deactivate();
            noThanksButton.Deactivate();
            buttonOK.Deactivate();
            switch (StatesManager.previousState)
            {
                case StatesManager.State.Menu:
                case StatesManager.State.MenuTutorial:
                    // From the menu, new missions and "no thanks" are offered only when no mission
                    // is active.
                    if (!MissionsManager.IsAnyMissionActive())
                    {
                        newMissionsButton.Activate();
                        noThanksButton.Activate();
                    }
                    else
                    {
                        buttonOK.Activate();
                    }
                    break;
                default:
                    buttonOK.Activate();
                    ScaleNodeFromZero(buttonOK, 0.15f, delayTime);
                    break;
            }
        }

        //- Protected Virtual
        protected virtual bool IsShowNextMissionsButton()
        {
            return StatesManager.previousState == StatesManager.State.Menu && !MissionsManager.IsAnyMissionActive();
        }
        
        public virtual void UpdateInfo()
        {
            // Old panels are destroyed and the list is cleared first, so repeated calls do not
            // stack panels.
            missionPanels.ForEach((MissionPanel panel) => 
            {
                panel.Destroy();
            });
            missionPanels.Clear();
            var missions = MissionsManager.GetMissions();
            // The sort key is 0 to 2: +1 if completed and +1 if the reward was received. Received
            // missions come first, then completed unclaimed ones, then open ones. Ties keep the
            // manager's order.
            missions = missions.OrderByDescending
            (
                (MissionsManager.Mission mission) =>
                {
                    int result = 0;
                    if (mission.completed) result++;
                    if (mission.rewardReceived) result++;
                    return result;
                }
            ).ToList();


            for (int i = 0; i < missions.Count; i++)
            {
                var panel = PoolsManager.CreateElement<MissionPanel>();
                panel.UpdateMission(missions[i]);
                panel.SetParent(missionsParent, false);
                // Panels are placed 220 units apart, so the third panel (i = 2) sits at y = -440.
                panel.SetPosition(Vector3.down * 220f * i);
                missionPanels.Add(panel);
            }
        }

        //- Virtual
        protected virtual void Update()
        {
            int timeLeft = MissionsManager.GetRemainingTime();

            // Remaining seconds are split into hours, minutes and seconds, for example 3725 gives
            // 1, 2 and 5. Hours are not wrapped at 24.
            timeLeftText.SetData(Times.Decorate(timeLeft / 3600),
                                 Times.Decorate((timeLeft / 60) % 60),
                                 Times.Decorate(timeLeft % 60));
        }

        protected List<MissionPanel> missionPanels = new List<MissionPanel>();
    }
}
