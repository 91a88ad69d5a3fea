/*
 * Float helpers that wrap Mathf, plus inclusive integer random ranges, percent chances, English
 * ordinal suffixes and angle wrapping.
 */
using UnityEngine;

namespace Telretor
{
    public static class Math
    {
        public static float Abs(float value)
        {
            return Mathf.Abs(value);
        }

        public static float Max(float a, float b)
        {
            return Mathf.Max(a, b);
        }

        public static float Lerp(float a, float b, float t)
        {
            return Mathf.Lerp(a, b, t);
        }

        /// <summary>
        /// A clamp that limits value to the range from min to max.
        /// </summary>
        public static float Range(float value, float min, float max)
        {
            return Mathf.Clamp(value, min, max);
        }

        public static int Random(int min, int max)
        {
            // Inclusive on both ends, in either argument order: Random(5, 2) calls Range(2, 6) and
            // yields 2 to 5. Equal bounds yield that one value.
            return min < max ? UnityEngine.Random.Range(min, max + 1) : UnityEngine.Random.Range(max, min + 1);
        }

        /// <summary>
        /// Returns 1 or -1, so the result can act as a sign.
        /// </summary>
        public static int Chance(float percent)
        {
            return Probably(percent) ? 1 : -1;
        }

        public static bool Probably(float percent)
        {
            return UnityEngine.Random.value * 100f < percent;
        }

        public static string Position(int place)
        {
            // A tens digit of 1 forces "th": 11, 12, 13 and 112 get "th", while 21 gets "st" and
            // 22 gets "nd".
            if (place % 100 / 10 != 1)
            {
                switch (place % 10)
                {
                    case 1:
                        return "st";

                    case 2:
                        return "nd";

                    case 3:
                        return "rd";
                }
            }

            return "th";
        }

        public static float WrapAngle(float angle)
        {
            // The % operator keeps the sign, and then one shift lands the angle in (-180, 180]:
            // 270 gives -90, -190 gives 170, and 540 gives 180.
            angle %= 360f;

            if (angle > 180f)
            {
                return angle - 360f;
            }

            if (angle <= -180f)
            {
                return angle + 360f;
            }

            return angle;
        }
    }
}
