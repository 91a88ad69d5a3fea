/*
 * Controls a Spine SkeletonGraphic on a Node: it plays one animation, clears all tracks, pauses or
 * resumes through the time scale, and restores the setup pose.
 */
using Esoteric.Spine.Unity;

namespace Telretor.Entities
{
    public class Spine : Node
    {
        public SkeletonGraphic skeletonGraphic;

        public void StartAnimation(string name, bool loop = false)
        {
            // Only track 0 is used, so each call replaces whatever was playing there.
            skeletonGraphic.AnimationState.SetAnimation(0, name, loop);
        }

        public void StopAnimations()
        {
            skeletonGraphic.AnimationState.ClearTracks();
        }

        public void PauseAnimations()
        {
            skeletonGraphic.AnimationState.TimeScale = 0f;
        }

        public void ResumeAnimations()
        {
            skeletonGraphic.AnimationState.TimeScale = 1f;
        }

        public void Reset()
        {
            skeletonGraphic.Skeleton.SetToSetupPose();
        }
    }
}
