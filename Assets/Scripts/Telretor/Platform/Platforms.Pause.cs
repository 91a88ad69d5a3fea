/*
 * Schedules callbacks as DOTween sequences tagged with an id, either once after a delay or
 * repeatedly.
 */
using System;
using DG.Tweening;

namespace Telretor.Platform
{
    // Timers on unscaled time, killed by id with DOTween.Kill(id).
    public static class Pause
    {
        public static void Delay(double seconds, string id, Action action)
        {
            DOTween.Sequence().AppendInterval((float) seconds).AppendCallback(() => action()).SetId(id).SetUpdate(true);
        }

        public static void Repeat(double seconds, string id, Action action)
        {
            // The interval is fixed at one second and seconds only sets the loop count, so 3.7
            // gives three calls, one each second.
            DOTween.Sequence().AppendInterval(1f).AppendCallback(() => action()).SetLoops((int) seconds).SetId(id).SetUpdate(true);
        }
    }
}
