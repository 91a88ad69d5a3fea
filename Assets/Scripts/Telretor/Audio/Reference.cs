/*
 * Serializable clip reference with a base volume and pitch, a random spread for each, and a
 * spatial flag.
 */
using System;

using UnityEngine;

namespace Telretor.Audio
{
    [Serializable]
    public class Reference
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float volumeVariance;
        public float pitchVariance;
        public bool spatial;

        public float GetTargetVolume()
        {
            // Picks within plus or minus the variance: volume 1 with variance 0.1 gives 0.9 to
            // 1.1, and a variance of 0 returns the base.
            return volume + UnityEngine.Random.Range(-volumeVariance, volumeVariance);
        }

        public float GetTargetPitch()
        {
            return pitch + UnityEngine.Random.Range(-pitchVariance, pitchVariance);
        }
    }
}
