using System;
using DG.Tweening;
using UnityEngine;
using Esoteric.Spine.Unity;

using Telretor.Entities;
using Telretor.Screens;
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    /// <summary>
    /// Adds an alpha fade over the canvas group, the listed materials and child Spine graphics to
    /// the base screen.
    /// </summary>
    public class Screen : Telretor.Screens.Screen
    {
        [Header("ScreenReferences")]
        public CanvasGroup group;
        public Material[] fadeMaterials;
        
        protected string fadeScreenTweenName = "fadeTween";
        protected string fadeSpinesTweenName = "fadeSpineTween";
        protected string fadeMaterialsTweenName = "fadeMaterialsTween";

        //- Override
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            // Every showing restores full alpha and interactivity, so a screen left faded out by
            // FadeHide does not reappear invisible.
            Reset();
        }

        //- Protected
        protected virtual void ScaleNodeFromZero(Node node, float duration, float delay = 0, Ease ease = Ease.Linear)
        {
            ScaleNodeFrom(node, duration, 0, delay, ease);
        }
        protected virtual void ScaleNodeFrom(Node node, float duration, float startScale, float delay = 0, Ease ease = Ease.Linear)
        {
            // The node is created and set to startScale before the delayed scale to 1. This way it
            // never shows at its old scale during the delay.
            node.Create(true);
            node.SetScale(startScale);
            node.Sequence(node.Delay(delay),
                          node.Scale(duration, 1d)
                              .SetEase(ease));
        }

        //- Virtual
        protected virtual void FadeShow(Action action = null)
        {
            base.Show(action);
            // Runs after base.Show, so its start alpha of 0 overrides the full alpha Reset applies
            // if showing starts synchronously.
            AnimateAlpha(showingAnimationTime, 0f, 1f);
        }
        protected virtual void FadeHide(Action action = null)
        {
            base.Hide(action);
            AnimateAlpha(hidingAnimationTime, 1f, 0f);
        }
        protected void AnimateAlpha(float time, float startValue, float finishValue)
        {
            // The canvas group is optional. Without one, only materials and Spine graphics fade.
            if (group != null)
            {
                group.alpha = startValue;
            }
            Sequence(Fade(time, finishValue)).SetId(fadeScreenTweenName);
            foreach (Material item in fadeMaterials)
            {
                // Only alpha varies, and RGB is forced to white, replacing any tint. The change
                // applies to every renderer sharing the material.
                item.SetColor("_BaseColor", new Color(1f, 1f, 1f, startValue));
                Sequence(Value(time, startValue, finishValue, (v) =>
                {
                    item.SetColor("_BaseColor", new Color(1f, 1f, 1f, v));
                })).SetId(fadeMaterialsTweenName);
            }
            // Fetched on each call, so only currently active Spine children fade.
            foreach (SkeletonGraphic item in GetComponentsInChildren<SkeletonGraphic>())
            {
                // Each graphic gets its own copy, captured by its tween, and only its alpha
                // changes.
                Color targetColor = Color.white;
                targetColor.a = startValue;
                item.color = targetColor;
                Sequence(Value(time, startValue, finishValue, (v) =>
                {
                    targetColor.a = v;
                    item.color = targetColor;
                })).SetId(fadeSpinesTweenName);
            }
        }
        protected virtual void Reset()
        {
            if (group != null)
            {
                group.alpha = 1f;
                group.interactable = true;
            }
            // Undoes any Spine fade, leaving opaque white.
            foreach (SkeletonGraphic item in GetComponentsInChildren<SkeletonGraphic>())
            {
                item.color = Color.white;
            }
        }
    }
}
