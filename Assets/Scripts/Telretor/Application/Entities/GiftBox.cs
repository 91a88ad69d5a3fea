/*
 * Animates a collectible gift box. Each enable places it at a random x and z at height 1.25,
 * restores the rotation and scale captured in Awake, re-enables its collider and starts endless
 * spin and pulse loops. AnimateCollect turns the collider off and stops those loops, then spins,
 * fades, lifts and shrinks the box. Alpha changes go through a MaterialPropertyBlock on the child
 * MeshRenderer.
 */
using UnityEngine;
using Telretor.Entities;
using Telretor.Application;
using Telretor.Application.Managers;
using Telretor.Application.Entities;
using DG.Tweening;

namespace Telretor.Application.Entities
{
    public class GiftBox : Entity
    {
        private float moveUpTime
        {
            get
            {
                return 0.20f;
            }
        }

        protected Vector3 defaultRotation;
        protected Vector3 defaultScale;

        protected MeshRenderer meshRenderer;
        protected MaterialPropertyBlock mpBlock;

        protected virtual void Awake()
        {
            // Defaults are read once, so later enables undo the zero scale and extra spin left by
            // AnimateCollect.
            defaultRotation = GetRotation();
            defaultScale = GetScale();
            meshRenderer = GetComponentInChildren<MeshRenderer>();
            mpBlock = new MaterialPropertyBlock();
        }
        protected override void OnEnable()
        {
            base.OnEnable();

            Vector3 pos;
            pos.x = Math.Random(-4, 4);
            pos.y = 1.25f;
            pos.z = Math.Random(-10, -20);
            SetPosition(pos);
            SetRotation(defaultRotation);
            SetScale(defaultScale);
            GetComponentInChildren<Collider>().enabled = true;
            StartRotation();

        }



        public virtual void StartRotation()
        {

            // Both loops use -1 loop counts and never end on their own; StopTweens in
            // AnimateCollect is what ends them.
            Sequence(RotateBy(1.5f, 0, 360, 0), Loops(-1, LoopType.Incremental));

            //ANIMATION
            Sequence(
                Delay(0.2f),
                Scale(0.1f, 1.2f).SetEase(Ease.OutQuad),
                Scale(0.1f, 1f).SetEase(Ease.InQuad),
                Loops(-1, LoopType.Restart));
        }

        public virtual void AnimateCollect()
        {

            GetComponentInChildren<Collider>().enabled = false;
            StopTweens();

            // Ends at an absolute 1980 degrees, which is five and a half turns. Starting from 90
            // it rotates by 1890, finishing at 180 modulo 360.
            Sequence(
                 RotateBy(0.2f, 0, 1980 - GetRotationY(), 0).SetEase(Ease.OutSine)
                 );

            // Starts opaque so the 0.2 s fade always runs from alpha 1 down to 0.
            ChangeAlpha(1);

            Sequence(

              Value(moveUpTime, 1, 0, (float x) =>
              {

                  ChangeAlpha(x);

              })

              );

            Sequence(
                MoveBy(moveUpTime, 0, 3, 0, true).SetEase(Ease.OutSine),
                Delay(1),
                Scale(0.1f, 0f).SetEase(Ease.OutSine)
                );



        }

        public void ChangeAlpha(float alpha)
        {
            Color color = new Color(1, 1, 1, alpha);
            mpBlock.SetColor("_FinalColor", color);
            meshRenderer.SetPropertyBlock(mpBlock);
        }

    }
}
