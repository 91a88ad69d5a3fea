/*
 * Spins a wheel about its local x axis every frame by 100 times the character's speed, scaled by
 * time scale, while the character is in the Normal or Finish state. It stays still in the Finish
 * and Store game states and for any other character state.
 */
using Telretor.Application.Managers;
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Wheel : Entity
    {
        [Header("Wheel References")]
        public Character character;
        protected const float speed = 100f;

        protected virtual void Update()
        {
            switch (StatesManager.currentState)
            {
                case StatesManager.State.Finish:
                case StatesManager.State.Store:
                    break;

                default:
                    switch (character.GetState())
                    {
                        case Character.State.Normal:
                        case Character.State.Finish:
                            // At speed 0.2 and time scale 1 the wheel turns 20 degrees per frame,
                            // and a time scale of 0 stops it.
                            transform.Rotate(new Vector3(speed * character.GetSpeed() * Time.timeScale, 0, 0));
                            break;
                    }
                    break;
            }
        }
    }
}
