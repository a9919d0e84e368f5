// Stand-in for UnityEngine's audio (AudioSource, AudioClip) and UnityEngine.Video (VideoPlayer, VideoClip).
// No sound is played; a source keeps its clip, settings and playing state.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float pitch { get; set; } = 1f;

        public float time { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void PlayDelayed(float delay) => isPlaying = true;

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop() => isPlaying = false;
    }

    // A blank clip: no samples.
    public class AudioClip : Object
    {
        public float length { get; }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
    }

    public class VideoClip : Object
    {
    }
}
