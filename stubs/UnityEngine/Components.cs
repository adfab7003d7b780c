// Stand-in for UnityEngine's AudioSource, Light and particle components (no engine here): settings are kept; no sound, no light, no particles.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        /// <summary>
        /// Always false here, even after Play, which does nothing; in Unity it is true while a clip
        /// plays.
        /// </summary>
        public bool isPlaying { get { return false; } }
        public void Play() { }
        public void Play(ulong delay) { }
        public void Stop() { }
        public void Pause() { }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool loop { get; set; }
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
    }

    public class ParticleEmitter : Component
    {
        public float minSize { get; set; }
        public float maxSize { get; set; }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float maxParticleSize { get; set; } = 0.5f;
    }
}
