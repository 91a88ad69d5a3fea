// Stand-in for the Spine runtime for Unity (Esoteric.Spine, Esoteric.Spine.Unity), written from how this code
// calls it: a SkeletonGraphic with its AnimationState and Skeleton as kept values; nothing is drawn or animated.
// (No global namespace Spine: the game names its own Telretor.Entities.Spine.)
using System.Collections.Generic;

namespace Esoteric.Spine
{
    public class AnimationState
    {
        readonly Dictionary<int, string> tracks = new Dictionary<int, string>();

        public float TimeScale { get; set; } = 1;

        public void SetAnimation(int trackIndex, string animationName, bool loop) { tracks[trackIndex] = animationName; }

        public void ClearTracks() { tracks.Clear(); }
    }

    public class Skeleton
    {
        public void SetToSetupPose() { }
    }
}

namespace Esoteric.Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
        public AnimationState AnimationState { get; } = new AnimationState();
        public Skeleton Skeleton { get; } = new Skeleton();
    }
}
