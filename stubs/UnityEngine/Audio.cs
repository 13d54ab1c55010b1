// Stand-in for the Unity engine's audio: written from what src/ calls. Nothing is heard. A clip is
// a blank placeholder (see Resources); an AudioSource only keeps its settings and whether it is
// "playing": a looping clip plays until stopped, any other clip ends after a fixed second of game
// time. A mixer only records the values set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public enum FFTWindow
    {
        BlackmanHarris = 5
    }

    public sealed class AudioSource : Behaviour
    {
        /// How long a clip that does not loop plays, in game seconds.
        const float ClipLength = 1f;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public float spatialBlend;
        public float minDistance = 1f;
        public float maxDistance = 500f;

        [NonSerialized] bool playing;
        [NonSerialized] float playedTime;

        public bool isPlaying
        {
            get { return playing; }
        }

        /// Starts the clip from its beginning; without a clip nothing plays.
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            playedTime = 0f;
        }

        public void Stop()
        {
            playing = false;
        }

        /// There is no sound to analyse: the spectrum is silent.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            Array.Clear(samples, 0, samples.Length);
        }

        void Update()
        {
            if (!playing)
            {
                return;
            }
            if (clip == null)
            {
                playing = false;
                return;
            }
            if (loop)
            {
                return;
            }
            playedTime += Time.deltaTime;
            if (playedTime >= ClipLength)
            {
                playing = false;
            }
        }

        // As in Unity, a source that is switched off stops playing.
        void OnDisable()
        {
            playing = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [NonSerialized] readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// Records the value of an exposed parameter; nothing is mixed.
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace UnityEngine
{
    public static class AudioSettings
    {
        public static int outputSampleRate
        {
            get { return 48000; }
        }
    }
}
