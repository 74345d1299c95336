using UnityEngine;

namespace GraviJump.Audio
{
    /// <summary>
    /// The level's sound effects. Gameplay calls the static methods; each plays its clip once when
    /// an AudioManager is in the scene and does nothing when none is.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(AudioSource))]
    public sealed class AudioManager : MonoBehaviour
    {
        [SerializeField] private AudioClip _jump;
        [SerializeField] private AudioClip _flip;
        [SerializeField] private AudioClip _death;
        [SerializeField] private AudioClip _exit;

        private static AudioManager _instance;
        private AudioSource _source;

        private void Awake()
        {
            _instance = this;
            _source = GetComponent<AudioSource>();
        }

        private void OnDestroy()
        {
            if (_instance == this) _instance = null;
        }

        public static void Jump() => Play(_instance != null ? _instance._jump : null);

        public static void Flip() => Play(_instance != null ? _instance._flip : null);

        public static void Death() => Play(_instance != null ? _instance._death : null);

        public static void Exit() => Play(_instance != null ? _instance._exit : null);

        private static void Play(AudioClip clip)
        {
            if (clip != null) _instance._source.PlayOneShot(clip);
        }
    }
}
