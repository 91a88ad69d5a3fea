/*
 * Static time helpers built on Unix-epoch counts taken from DateTime.UtcNow, plus unit converters
 * and elapsed/remaining checks. Minutes, Hours and Days convert counts to seconds, while
 * Milliseconds and Seconds return the count unchanged, so each result must be compared with values
 * in its base unit. The string overloads read a stored int timestamp in seconds from
 * StorageManager with a default of 0, so a missing key is measured from the epoch itself.
 */
using System;

using UnityEngine;

using Telretor.Managers;

namespace Telretor
{
    public static class Times
    {
        /// <summary>
        /// Time scale of 1 and a fixed step of 1/60 s, which is 60 physics steps per second.
        /// </summary>
        public const float targetTimeScale = 1f;
        public const float targetFixedDeltaTime = 1f / 60f;
        
        public static long NowMilliseconds()
        {
            // The epoch DateTime has Kind Unspecified, and DateTime subtraction ignores Kind, so
            // the difference from UtcNow is the Unix offset.
            return (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        public static int NowSeconds()
        {
            // The cast truncates toward zero, so partial seconds are dropped.
            return (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static int NowMinutes()
        {
            return (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMinutes;
        }

        public static int NowHours()
        {
            return (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalHours;
        }

        public static int NowDays()
        {
            return (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalDays;
        }

        public static int Milliseconds(int count = 1)
        {
            return count;
        }

        public static int Seconds(int count = 1)
        {
            return count;
        }

        /// <summary>
        /// Returns seconds, for example Minutes(2) = 120.
        /// </summary>
        public static int Minutes(int count = 1)
        {
            return count * 60;
        }

        public static int Hours(int count = 1)
        {
            return count * 60 * 60;
        }

        /// <summary>
        /// Returns seconds, for example Days(1) = 86400.
        /// </summary>
        public static int Days(int count = 1)
        {
            return count * 60 * 60 * 24;
        }

        /// <summary>
        /// The time argument must be an epoch timestamp in milliseconds, as produced by
        /// NowMilliseconds.
        /// </summary>
        public static bool IsMillisecondsElapsedSince(long time, int count = 1)
        {
            return NowMilliseconds() - time >= Milliseconds(count);
        }

        /// <summary>
        /// The index is a storage key whose value is a NowSeconds-style timestamp.
        /// </summary>
        public static bool IsSecondsElapsedSince(string index, int count = 1)
        {
            return NowSeconds() - StorageManager.GetInt(index, 0) >= Seconds(count);
        }

        public static bool IsSecondsElapsedSince(long time, int count = 1)
        {
            return NowSeconds() - time >= Seconds(count);
        }

        /// <summary>
        /// Compares seconds with seconds. For example, stored 1000, now 1130 and count 2 give 130
        /// &gt;= 120, so the result is true.
        /// </summary>
        public static bool IsMinutesElapsedSince(string index, int count = 1)
        {
            return NowSeconds() - StorageManager.GetInt(index, 0) >= Minutes(count);
        }

        public static bool IsMinutesElapsedSince(long time, int count = 1)
        {
            return NowSeconds() - time >= Minutes(count);
        }

        public static bool IsHoursElapsedSince(string index, int count = 1)
        {
            return NowSeconds() - StorageManager.GetInt(index, 0) >= Hours(count);
        }

        public static bool IsDaysElapsedSince(string index, int count = 1)
        {
            return NowSeconds() - StorageManager.GetInt(index, 0) >= Days(count);
        }

        public static bool IsDaysElapsedSince(long time, int count = 1)
        {
            return NowSeconds() - time >= Days(count);
        }

        /// <summary>
        /// The time argument is a target epoch second. For a target 3725 s ahead: HoursLeft 1,
        /// MinutesLeft 2, and 3725 - 120 - 3600 = 5, so this returns 5 and the three together read
        /// 1:02:05. A past target gives negative results.
        /// </summary>
        public static int SecondsLeft(long time)
        {
            return (int) (time - NowSeconds() - Minutes(MinutesLeft(time)) - Hours(HoursLeft(time)));
        }

        public static int MinutesLeft(long time)
        {
            // The cast applies before the division, so this is integer division; (3725 - 3600) /
            // 60 gives 2.
            return (int) (time - NowSeconds() - Hours(HoursLeft(time))) / 60;
        }

        public static int HoursLeft(long time)
        {
            // Integer division truncates toward zero, so 3725 / 60 / 60 gives 1.
            return (int) (time - NowSeconds()) / 60 / 60;
        }

        /// <summary>
        /// Values below 10, including negatives, get a leading 0, for example 7 becomes "07". Other
        /// values keep their plain digits, such as "12".
        /// </summary>
        public static string Decorate(int value)
        {
            if (value < 10)
            {
                return string.Format("0{0}", value);
            }

            return value.ToString();
        }
    }
}
