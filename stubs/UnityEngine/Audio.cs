// Stand-in for Unity's audio: AudioSource, AudioClip and AudioListener hold their values; nothing
// is heard. A source plays from Play() until its clip's length has passed in game time (Time.time),
// or until Stop(); a looping source plays until stopped.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float clipLength;

        public float length => clipLength;

        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                clipLength = frequency > 0 ? (float)lengthSamples / frequency : 0f
            };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        private bool playing;
        private float playStart;
        private float playLength;

        public bool isPlaying
        {
            get
            {
                if (!playing || !isActiveAndEnabled)
                {
                    return false;
                }
                return loop || Time.time < playStart + playLength;
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            playStart = Time.time + delay;
            playLength = clip.length;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
