/*
 * Steers the player's head look-at during animator IK. By default the target is straight ahead, 5
 * units forward of the head. In the Game state, when no flip is under way, the target becomes the
 * head of a non-player racer that is 0.3 to 10 units ahead and in the Normal state. The offset
 * from the straight-ahead point eases toward the target on each axis and is applied with weight
 * 0.9.
 */
using Telretor.Application.Managers;
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class HeadIK : Node
    {
        public Animator animator;
        /// <summary>
        /// Offset from baseLookAtPosition. It is kept across frames, so the look eases toward a
        /// target instead of snapping.
        /// </summary>
        protected Vector3 lookAtPositionShift;

        private Player player => PlayerManager.player;
        private Vector3 headPos => player.skeleton.boneHead.transform.position;

        protected Vector3 baseLookAtPosition => headPos + Vector3.forward * 5;

        public override void Subscribe()
        {
            base.Subscribe();
            Events.PlayerFirstWheelLanded += OnPlayerFirstWheelLanded;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.PlayerFirstWheelLanded -= OnPlayerFirstWheelLanded;
        }

        protected virtual void OnAnimatorIK(int index)
        {
            Vector3 targetLookAtPosition = baseLookAtPosition;
            // Per-axis blend factors for each pass: 5% on x and y, 10% on z.
            Vector3 lerpLookAt = Vector3.one * 0.05f;
            lerpLookAt.z = 0.1f;

            if (StatesManager.currentState == StatesManager.State.Game)
            {
                if (player.IsFlipStarted())
                {
                    // During a flip the target stays straight ahead, and x eases back more slowly,
                    // at 1% per pass.
                    lerpLookAt.x = 0.01f;
                }
                else
                {
                    var racers = CharactersManager.GetRacers();
                    // The scan runs from the end of the list and stops at the first match, so
                    // later entries win.
                    for (int i = racers.Count - 1; i >= 0; i--)
                    {
                        var character = racers[i];
                        if (character is Player) continue;
                        float shiftZ = character.GetPositionZ() - player.GetPositionZ();
                        // A racer 5 units ahead in z qualifies, while one 12 units ahead or 0.2
                        // units ahead does not.
                        if (shiftZ > 0.3f && shiftZ < 10 && character.GetState() == Character.State.Normal)
                        {
                            lerpLookAt.x = 0.05f;
                            targetLookAtPosition = character.skeleton.boneHead.transform.position;
                            break;
                        }
                    }
                }
            }

            LerpLook(targetLookAtPosition, lerpLookAt);

            animator.SetLookAtWeight(0.9f);
            // The shift is added to the current straight-ahead point, so it follows the head as it
            // moves.
            animator.SetLookAtPosition(baseLookAtPosition + lookAtPositionShift);
        }

        private void OnPlayerFirstWheelLanded()
        {

        }

        protected virtual void LerpLook(Vector3 target, Vector3 lerp)
        {
            // The target becomes an offset from the straight-ahead point. With an x shift of 0, a
            // target offset of 2 and a factor of 0.05, x becomes 0.1 on this pass and 0.195 on the
            // next.
            target -= baseLookAtPosition;

            lookAtPositionShift.x = Mathf.Lerp(lookAtPositionShift.x, target.x, lerp.x);
            lookAtPositionShift.y = Mathf.Lerp(lookAtPositionShift.y, target.y, lerp.y);
            lookAtPositionShift.z = Mathf.Lerp(lookAtPositionShift.z, target.z, lerp.z);
        }

    }
}
