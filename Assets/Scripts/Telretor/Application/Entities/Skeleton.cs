/*
 * Holds the rig references that other code reads: the owning character, the helmet and body nodes,
 * the head bone and the left foot.
 */
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public abstract class Skeleton : Entity
    {
        [Header("Skeleton References")]
        public Character character;

        public Node[] helmet;
        public Node[] body;
        public SkeletonBone boneHead;

        public Node leftFoot;
    }
}
