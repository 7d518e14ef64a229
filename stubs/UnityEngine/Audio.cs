// Stand-in for Unity's audio: silent clips, sources whose play time advances with the frames, and
// mixer snapshots. There is no sound device; what would be heard is kept as state.
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip currentClip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float time;
        private bool playing;
        private bool paused;

        /// <summary>
        /// Another clip stops the source and rewinds it.
        /// </summary>
        public AudioClip clip
        {
            get { return currentClip; }
            set
            {
                if (value == currentClip)
                    return;
                currentClip = value;
                playing = false;
                paused = false;
                time = 0f;
            }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        /// <summary>
        /// Resumes a paused clip, or starts it from time.
        /// </summary>
        public void Play()
        {
            playing = clip != null;
            paused = false;
        }

        /// <summary>
        /// Keeps the time, so that Play resumes there.
        /// </summary>
        public void Pause()
        {
            paused |= playing;
            playing = false;
        }

        /// <summary>
        /// Resumes a paused clip only; a stopped or finished one stays silent.
        /// </summary>
        public void UnPause()
        {
            if (paused)
                Play();
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            time = 0f;
        }

        /// <summary>
        /// Moves every playing source on; a clip that does not loop stops at its end.
        /// </summary>
        internal static void Advance(float delta)
        {
            foreach (AudioSource source in World.objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<AudioSource>()).Where(s => s.playing).ToList())
            {
                source.time += delta;
                if (source.clip.length > 0f && source.time >= source.clip.length)
                {
                    if (source.loop)
                        source.time %= source.clip.length;
                    else
                        source.Stop();
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>
        /// The snapshot in force (stand-in only).
        /// </summary>
        public AudioMixerSnapshot currentSnapshot;
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;

        public void TransitionTo(float timeToReach)
        {
            audioMixer.currentSnapshot = this;
        }
    }
}
