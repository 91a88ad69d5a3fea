/*
 * Lets an upgrade button's spine be tinted by setting its skeleton graphic's color.
 */
using DG.Tweening;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities {
    public class UpgradeButtonSpine : Spine {
        public virtual void ChangeColor (Color color) {
            skeletonGraphic.color = color;
        }
    }
}
