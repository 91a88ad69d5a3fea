/*
 * When physics turns on, this bone gets a forward z impulse equal to the character's speed times
 * 100.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class SkeletonBone : Bone
    {
        protected override void EnablePhysics()
        {
            base.EnablePhysics();
            rigidbody.AddForce(new Vector3(0, 0, character.GetSpeed() * 100),ForceMode.Impulse);
        }

        protected override void DisablePhysics()
        {
            base.DisablePhysics();

        }
    }
}
