/*
 * Spins a coin continuously and, when it is collected, plays a pickup animation. The pickup
 * disables the collider, stops the spin, whips the coin to a fixed angle, and fades its
 * _FinalColor alpha from 1 to 0 while it rises 3 units, then shrinks it to zero. Awake captures
 * the placed pose, so each enable restores position, rotation and scale, turns the collider back
 * on and restarts the spin.
 */
using UnityEngine;
using DG.Tweening;

namespace Telretor.Application.Entities
{
    public class Coin : Entity
    {
        /// <summary>
        /// The fade and the rise share this duration, so both end together.
        /// </summary>
        private readonly float moveUpTime = 0.2f;

        protected Vector3 defaultPosition;
        protected Vector3 defaultRotation;
        protected Vector3 defaultScale;

        protected MeshRenderer meshRenderer;
        protected MaterialPropertyBlock mpBlock;

        protected virtual void Awake()
        {
            defaultPosition = GetPosition();
            defaultRotation = GetRotation();
            defaultScale = GetScale();

            // Only the first child renderer found receives the alpha block.
            meshRenderer = GetComponentInChildren<MeshRenderer>();
            mpBlock = new MaterialPropertyBlock();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            SetPosition(defaultPosition);
            SetRotation(defaultRotation);
            SetScale(defaultScale);

            GetComponentInChildren<Collider>().enabled = true;

            StartRotation();
        }

        public virtual void StartRotation()
        {
            Sequence(
                RotateBy(3, 0, 360, 0),
                Loops(-1, LoopType.Incremental),
                Name("rotation")
                );
        }

        public virtual void AnimateCollect()
        {
            // The coin stops registering contacts while the animation plays.
            GetComponentInChildren<Collider>().enabled = false;

            // Stops the looping spin so it does not fight the spin-up below.
            StopTweens();

            // Rotates by 1980 minus the current Y angle, so the coin ends at 1980 degrees (five
            // turns plus 180) whatever its spin phase. From Y = 90 it turns 1890 degrees in 0.2
            // seconds.
            Sequence(
                RotateBy(0.2f, 0, 1980 - GetRotationY(), 0).SetEase(Ease.OutSine)
                );

            // The fade starts from full opacity.
            ChangeAlpha(1);
            Sequence(
                Value(moveUpTime, 1, 0, (x) =>
                {
                    ChangeAlpha(x);
                }

                    )
                );

            // Rises 3 units over moveUpTime, waits 0.1 seconds, then scales to 0 over 0.1 seconds.
            Sequence(
                MoveBy(moveUpTime, 0, 3, 0, true).SetEase(Ease.OutSine),
                Delay(0.1f),
                Scale(0.1f, 0).SetEase(Ease.OutSine)
                );
        }

        /// <summary>
        /// RGB stays white and only alpha changes. It is written through the property block, so the
        /// material asset is not modified.
        /// </summary>
        public void ChangeAlpha(float alpha)
        {
            Color clr = new Color(1, 1, 1, alpha);

            mpBlock.SetColor("_FinalColor", clr);
            meshRenderer.SetPropertyBlock(mpBlock);
        }
    }
}
