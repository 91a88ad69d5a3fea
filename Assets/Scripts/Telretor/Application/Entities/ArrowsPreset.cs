/*
 * Runs a repeating chase of colour flashes along a row of arrow nodes, each drawn with its own
 * material property block. Awake gives every arrow a block set to the default colour. OnEnable
 * then starts a looping sequence that flashes one arrow per step, with a 0.1 second delay between
 * steps, and wraps back to the first arrow. Each flash stops that arrow's tweens and fades its
 * _BaseColor from the highlight colour back to the default over 0.2 seconds.
 */
using Telretor.Entities;
using System.Collections.Generic;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class ArrowsPreset : Entity
    {
        public Node[] arrows;

        public Color defaultColor;
        public Color highlightColor;

        /// <summary>
        /// One block per arrow, at the same index as in arrows, so each flash reuses its block
        /// instead of allocating a new one.
        /// </summary>
        protected List<MaterialPropertyBlock> propertyBlocks;

        protected virtual void Awake()
        {
            propertyBlocks = new List<MaterialPropertyBlock>();

            for (int i = 0; i < arrows.Length; i++)
            {
                var mpb = new MaterialPropertyBlock();
                mpb.SetColor("_BaseColor", defaultColor);

                arrows[i].GetComponent<Renderer>().SetPropertyBlock(mpb);
                propertyBlocks.Add(mpb);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            StartArrowsAnimation();
        }

        protected virtual void StartArrowsAnimation()
        {
            if (arrows.Length == 0) return;

            // The closure captures index, so its value carries across loop iterations: with three
            // arrows it goes 0, 1, 2, 0, 1 and so on.
            int index = 0;
            Sequence(
                Finish(() =>
                {
                    AnimateSingleArrow(index);
                    index++;
                    if (index == arrows.Length) index = 0;

                }),
                Delay(0.1),
                Loops()
                );
        }

        protected virtual void AnimateSingleArrow(int index)
        {
            // Stopping first lets a new flash on the same arrow restart cleanly instead of
            // overlapping a fade still running.
            arrows[index].StopTweens();

            propertyBlocks[index].SetColor("_BaseColor", defaultColor);
            arrows[index].GetComponent<Renderer>().SetPropertyBlock(propertyBlocks[index]);

            arrows[index].Sequence(
                arrows[index].Value(0.2f, 0, 1, (v) => {

                    // v runs from 0 to 1, so the arrow starts at the highlight colour and fades to
                    // the default; at v = 0.5 it shows the midpoint of the two.
                    Color clr = Color.Lerp(highlightColor,defaultColor,v);
                    propertyBlocks[index].SetColor("_BaseColor", clr);
                    arrows[index].GetComponent<Renderer>().SetPropertyBlock(propertyBlocks[index]);
                })
                );
        }

    }
}
