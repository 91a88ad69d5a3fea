/*
 * Audio node implementing IPoolable that plays a Reference clip on its AudioSource with the pitch,
 * volume and loop passed in. It stops the source when the node is destroyed.
 */
using DG.Tweening;

using UnityEngine;

using Telretor.Entities;

namespace Telretor.Audio.Entities
{
    public class Node : Telretor.Entities.Node, IPoolable
    {
        public AudioSource source;

        public void Play(Reference reference, float pitch, float volume, bool loop)
        {
            source.clip = reference.clip;
            source.pitch = pitch;
            source.volume = volume;
            source.loop = loop;
            source.Play();

            if (loop == false)
            {
                // A one-shot destroys itself after the clip's real play time: a 2 second clip at
                // pitch 2 ends after 1 second.
                Sequence(Delay(reference.clip.length / pitch, Destroy));
            }
        }

        public Tweener Volume(double duration, double volume)
        {
            return DOTween.To(() => source.volume, value => SetVolume(value), (float) volume, (float) duration);
        }

        public void SetVolume(double volume)
        {
            source.volume = (float) volume;
        }

        public void SetPitch(double pitch)
        {
            source.pitch = (float) pitch;
        }

        public virtual void Stop()
        {
            Destroy();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The base Destroy stops tweens before calling this, so the pending auto-destroy and
            // any volume tween end before the source stops.
            source.Stop();
        }
    }
}
