// Stand-in for Unity's audio (engine stand-in, stubs/UnityEngine): no sound is made. A clip is a blank
// placeholder one second long; a source keeps its clip, volume and loop flag and plays on the simulated
// clock, so its time advances and a clip that does not loop stops at its end.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake;
        public bool mute;
        float startedAt, offset;
        bool playing;

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && Time.time - startedAt + offset >= clip.length) playing = false;
                return playing;
            }
        }

        public float time
        {
            get
            {
                if (!isPlaying) return offset;
                float t = Time.time - startedAt + offset;
                return clip != null && clip.length > 0 ? t % clip.length : t;
            }
            set
            {
                offset = value;
                startedAt = Time.time;
            }
        }

        public void Play()
        {
            startedAt = Time.time;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            offset = 0f;
        }

        public void Pause()
        {
            offset = time;
            playing = false;
        }
    }
}
