/*
 * Adds DOTween helpers for Node color tweens and tween settings, plus random picking and in-place
 * shuffling for lists.
 */
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine.UI;

namespace Telretor
{
    public static class Extensions
    {
        public static Tweener Color(this Entities.Node node, double duration, UnityEngine.Color color)
        {
            // The tween reads the current color from the node's Graphic but writes it through
            // SetColor, so overrides such as Text's receive every frame's value.
            return DOTween.To(() => node.GetComponent<Graphic>().color, value => node.SetColor(value), color, (float) duration);
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            return TweenSettingsExtensions.SetEase(tween, ease);
        }

        public static T SetId<T>(this T tween, object id) where T : Tween
        {
            return TweenSettingsExtensions.SetId(tween, id);
        }

        public static T SetUpdate<T>(this T tween, bool independent) where T : Tween
        {
            return TweenSettingsExtensions.SetUpdate(tween, independent);
        }

        public static T Random<T>(this IList<T> list)
        {
            // The int Range excludes its upper bound, so any index from 0 to Count - 1 may be
            // picked.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        public static void Shuffle<T>(this IList<T> list)
        {
            // This is a Fisher–Yates shuffle: each slot from the last down to 1 swaps with a
            // random slot at or below it, possibly itself.
            for (int a = list.Count - 1; a > 0; a--)
            {
                int b = UnityEngine.Random.Range(0, a + 1);
                var item = list[a];
                list[a] = list[b];
                list[b] = item;
            }
        }
    }
}
