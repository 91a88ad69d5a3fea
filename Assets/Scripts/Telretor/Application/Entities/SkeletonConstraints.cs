/*
 * Pins both hands of an animated rig to two transforms on every IK pass, the left hand to
 * position1 and the right to position2. Both use full weight, so the animation's own hand
 * positions are overridden.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class SkeletonConstraints : MonoBehaviour
    {
        public Animator animator;

        public Transform position1;
        public Transform position2;

        private void OnAnimatorIK(int index)
        {
            animator.SetIKPosition(AvatarIKGoal.LeftHand, position1.position);
            animator.SetIKPosition(AvatarIKGoal.RightHand, position2.position);

            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
        }
    }
}
