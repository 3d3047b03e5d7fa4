// Stand-in for the game engine's AudioSource (UnityEngine). There is no sound device: it keeps
// what it was asked to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        /// <summary>
        /// Every clip played with PlayClipAtPoint, in order.
        /// </summary>
        public static readonly List<AudioClip> Played = new List<AudioClip>();

        public AudioClip clip;
        public bool loop;
        public bool mute;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = true;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Played.Add(clip);
        }
    }
}
