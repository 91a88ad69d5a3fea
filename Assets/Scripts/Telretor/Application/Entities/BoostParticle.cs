/*
 * Plays a boost trail particle effect in two cases: after a perfect landing with at least one
 * flip, and when the character reaches a flat boost platform during the Game state. Play tweens
 * the emission rate from its inspector value down to zero over the character's perfect time, and
 * StopEmission then halts the effect. Jumps, crashes, stops, resets and leaving the ground halt it
 * sooner. isPlayingAllowed keeps Update from restarting the effect every frame while on the
 * platform. isParticlePlayed, fed by the perfect-particle start and end events, decides whether
 * StopEmission raises the end event.
 */
using UnityEngine;
using DG.Tweening;
using Telretor.Entities;
using System;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
    public class BoostParticle : Node
    {
        /// <summary>
        /// Tween id shared by Play and StopEmission, so a new boost replaces a running one instead
        /// of stacking on it.
        /// </summary>
        public const string boostSequenceName = "Boost";
        public ParticleSystem perfectMoveParticles;
        public Character character;

        private bool isPlayingAllowed = true;
        /// <summary>
        /// Set and cleared only by the PlayerPerfectParticlesStart and End handlers, so it follows
        /// those events whoever raises them.
        /// </summary>
        private bool isParticlePlayed;

        private float defaultEmissionRate;

        protected void Awake()
        {
            // Read once, before any tween changes the rate. Every Play fades from this value to
            // zero; for example, an inspector rate of 10 falls to 0.
            defaultEmissionRate = perfectMoveParticles.emission.rateOverDistance.constant;
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            isPlayingAllowed = true;
        }


        public override void Subscribe()
        {
            base.Subscribe();
            Events.Reset += OnReset;
            Events.PlayerLanded += OnPlayerLanded;
            Events.PlayerPerfectParticlesEnd += OnPlayerPerfectParticlesEnd;
            Events.PlayerPerfectParticlesStart += OnPlayerPerfectParticlesStart;
            // character must be assigned before Subscribe runs, because its events are hooked
            // here.
            character.stateCrash += OnCharacterCrash;
            character.stateStop += OnCharacterStop;
            character.characterJumped += OnCharacterJumped;

        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            Events.Reset -= OnReset;
            Events.PlayerLanded -= OnPlayerLanded;
            Events.PlayerPerfectParticlesEnd -= OnPlayerPerfectParticlesEnd;
            Events.PlayerPerfectParticlesStart -= OnPlayerPerfectParticlesStart;
            character.stateCrash -= OnCharacterCrash;
            character.stateStop -= OnCharacterStop;
            character.characterJumped -= OnCharacterJumped;

        }

        protected void OnPlayerPerfectParticlesStart()
        {
            isParticlePlayed = true;
        }

        protected void OnPlayerPerfectParticlesEnd()
        {
            isParticlePlayed = false;
        }


        protected void OnReset()
        {
            StopEmission();
        }

        protected void OnCharacterJumped()
        {
            StopEmission();
        }

        protected void OnCharacterCrash()
        {
            StopEmission();
        }


        protected void OnCharacterStop()
        {
            StopEmission();
        }


        protected void OnPlayerLanded(bool perfect, int flips)
        {
            if (perfect && flips > 0)
            {
                Play();
            }

        }

        public virtual void Play()
        {
            // Cleared so that Update will not call Play again until the character leaves the boost
            // platform or StopEmission re-allows it.
            isPlayingAllowed = false;
            perfectMoveParticles.Play();
            Events.OnPlayerPerfectParticlesStart();
            StopTween(boostSequenceName);

            Sequence(
                Value(character.GetPerfectTime(), defaultEmissionRate, 0, (float v) =>
                {
                    SetEmissionRate(v);
                }),
                Finish(() =>
                {
                    StopEmission();
                })
                ).SetId(boostSequenceName);

        }

        protected void StopEmission()
        {
            isPlayingAllowed = true;
            StopTween(boostSequenceName);
            perfectMoveParticles.Stop();

            // The end event is raised only while isParticlePlayed is set, so a stop with no effect
            // running sends nothing.
            if (isParticlePlayed)
            {
                Events.OnPlayerPerfectParticlesEnd();
            }
        }

        protected void SetEmissionRate(float rate)
        {
            // EmissionModule is a struct, but Unity's module setters write through to the particle
            // system, so assigning on this local copy takes effect.
            ParticleSystem.EmissionModule em = perfectMoveParticles.emission;

            em.rateOverDistance = rate;
        }

        protected void Update()
        {
            if (StatesManager.currentState == StatesManager.State.Game)
            {
                if (isPlayingAllowed && character.IsAnyPointsOnFlatBoostPlatform())
                {
                    Play();
                }

                // Re-arms triggering once no point is on the platform. If the tween ends while the
                // character is still on it, StopEmission has already re-armed it and the next
                // frame plays again.
                if (!character.IsAnyPointsOnFlatBoostPlatform())
                {
                    isPlayingAllowed = true;
                }

                if (!character.IsAnyPointsGrounded() && isParticlePlayed)
                {
                    StopEmission();
                }
            }
        }

    }

}
