/*
 * Returns a box to its placed position and rotation each time it is enabled and holds it
 * kinematic. Once something on the Bike, Box, Character or CharacterCollider layer hits it,
 * physics moves it.
 */
using Telretor.Application.Managers;
using Telretor.Application.Entities;
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Box : Entity
    {
        /// <summary>
        /// Captured once in Awake, so every later enable puts the box back where it was first
        /// placed.
        /// </summary>
        protected Vector3 defaultPosition;
        protected Vector3 defaultRotation;

        protected virtual void Awake()
        {
            defaultPosition = GetPosition();
            defaultRotation = GetRotation();
        }

        protected override void OnEnable()
        {
            SetPosition(defaultPosition);
            SetRotation(defaultRotation);

            // Kinematic keeps the restored box from moving under physics until a qualifying
            // collision releases it.
            SetKinematic(true);
        }

        private void OnCollisionEnter(Collision collision)
        {
            var obj = collision.gameObject;
            if (
                obj.layer == LayerMask.NameToLayer("Bike") ||
                obj.layer == LayerMask.NameToLayer("Box") ||
                obj.layer == LayerMask.NameToLayer("Character") ||
                obj.layer == LayerMask.NameToLayer("CharacterCollider")
                )
            {
                SetKinematic(false);
            }
        }
    }
}
