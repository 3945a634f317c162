// Stand-in for the UnityEngine engine API: built-in components (Canvas, CanvasGroup, Renderer, Animator, AudioSource).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    /// <summary>There are no animation clips: playing a state changes nothing.</summary>
    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
        }
    }

    /// <summary>Plays its clip for the clip's length, or until stopped when it loops.</summary>
    public class AudioSource : Behaviour
    {
        private bool playing;
        private double endTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || EngineLoop.now < endTime); }
        }

        public void Play()
        {
            playing = true;
            endTime = EngineLoop.now + (clip == null ? 0 : clip.length);
        }
    }
}
