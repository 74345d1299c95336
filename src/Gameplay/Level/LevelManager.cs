using System;
using System.Collections;
using GraviJump.Audio;
using GraviJump.Gameplay.Hazards;
using GraviJump.Gameplay.Player;
using UnityEngine;

namespace GraviJump.Gameplay.Level
{
    // Tracks the run (time, deaths) and handles player death + respawn.
    [DisallowMultipleComponent]
    public sealed class LevelManager : MonoBehaviour
    {
        [Tooltip("On respawn the player drops in from this many units above spawn, so it reads as a fall-in rather than popping onto the ground.")]
        [SerializeField] private float _respawnDropHeight = 4f;

        /// <summary>
        /// This is measured once in Start and reused for every respawn.
        /// </summary>
        private float _dropIn;

        private PlayerMotor _player;
        private PlayerController _controller;
        private PlayerAnimator _animator;
        private Rigidbody2D _rb;
        private SpriteRenderer _sr;
        private Vector2 _spawn;
        private bool _dying;

        public static LevelManager Instance { get; private set; }

        public event Action OnDeath;
        public event Action OnExit;

        // Fired after a death, once platforms/projectiles are back where they started.
        public static event Action WorldReset;

        public float RunTime { get; private set; }
        public int Deaths { get; private set; }
        public bool LevelComplete { get; private set; }

        private void Awake()
        {
            Instance = this;
            // timeScale survives scene loads, and ReachExit leaves it at 0.
            Time.timeScale = 1f;
        }

        private void OnDestroy()
        {
            // The check stops a newer instance from being cleared.
            if (Instance == this) Instance = null;
        }

        private void Start()
        {
            _player = FindFirstObjectByType<PlayerMotor>();
            if (_player != null)
            {
                _controller = _player.GetComponent<PlayerController>();
                _animator = _player.GetComponent<PlayerAnimator>();
                _rb = _player.GetComponent<Rigidbody2D>();
                _sr = _player.GetComponent<SpriteRenderer>();

                // Anchor the spawn marker to the floor under it.
                _spawn = SnapToGround(_player.transform.position);
                _dropIn = ClampDropToCeiling(_spawn);
                _player.transform.position = _spawn + Vector2.up * _dropIn;   // drop in from above

                // The drop-in lands like any fall, so the landing sounds on touchdown.
                if (_animator != null) _animator.ArmLanding();
            }
        }

        // The pen marker should sit on top of the spawn-pen floor. Drop a ray from it, ignoring the player's own
        // collider so it never starts inside anything and skips past detectors that sit above the floor.
        private Vector2 SnapToGround(Vector2 marker)
        {
            Collider2D playerCollider = _player.GetComponent<Collider2D>();
            float halfHeight = playerCollider != null ? playerCollider.bounds.extents.y : 1f;
            bool wasEnabled = playerCollider != null && playerCollider.enabled;
            // The player's own collider is switched off for the cast and restored to its prior
            // state afterwards, so the ray can't hit it.
            if (playerCollider != null) playerCollider.enabled = false;

            // queriesHitTriggers is a global physics setting, so it is saved and put back right
            // after the cast.
            bool prevHits = Physics2D.queriesHitTriggers;
            Physics2D.queriesHitTriggers = false;
            RaycastHit2D hit = Physics2D.Raycast(marker, Vector2.down, 500f);
            Physics2D.queriesHitTriggers = prevHits;

            if (playerCollider != null) playerCollider.enabled = wasEnabled;

            // No floor below the marker — leave it where the level put it.
            return hit.collider != null ? new Vector2(marker.x, hit.point.y + halfHeight) : marker;
        }

        // How far (up to _respawnDropHeight) the respawn should fall, clamped so it never starts inside a ceiling.
        private float ClampDropToCeiling(Vector2 spawn)
        {
            Collider2D playerCollider = _player.GetComponent<Collider2D>();
            float halfHeight = playerCollider != null ? playerCollider.bounds.extents.y : 1f;
            bool wasEnabled = playerCollider != null && playerCollider.enabled;
            if (playerCollider != null) playerCollider.enabled = false;

            bool prevHits = Physics2D.queriesHitTriggers;
            Physics2D.queriesHitTriggers = false;
            // The ray length covers the full drop, the upper half of the player and a 0.1 margin.
            // A ceiling just past the drop height still counts.
            RaycastHit2D hit = Physics2D.Raycast(spawn, Vector2.up, _respawnDropHeight + halfHeight + 0.1f);
            Physics2D.queriesHitTriggers = prevHits;

            if (playerCollider != null) playerCollider.enabled = wasEnabled;

            if (hit.collider == null) return _respawnDropHeight;
            // The drop is the free gap above spawn, less half the player's height and a 0.05
            // clearance. A ceiling hit at 3 with halfHeight 0.5 gives 2.45. It never goes below 0,
            // so the player never starts under spawn.
            return Mathf.Max(0f, hit.distance - halfHeight - 0.05f);
        }

        private void Update()
        {
            if (!LevelComplete) RunTime += Time.deltaTime;
        }

        public void KillPlayer()
        {
            // While the death sequence runs, more kills are ignored, so deaths count only once.
            if (LevelComplete || _dying) return;

            Deaths++;
            AudioManager.Death();
            OnDeath?.Invoke();

            // Deaths and events still fire when no player was found.
            if (_player == null) return;

            // Wait for the death animation before respawning, so the player sees it happen.
            if (_animator != null && isActiveAndEnabled)
            {
                StartCoroutine(DeathSequence());
            }
            else
            {
                // Without the death sequence, the player respawns directly at spawn with no
                // drop-in offset.
                ResetWorld();
                _player.Respawn(_spawn);
            }
        }

        // Projectiles don't live under the player, so a body reset alone leaves in-flight blobs flying through the respawn.
        private static void ResetWorld()
        {
            foreach (Projectile projectile in FindObjectsByType<Projectile>(FindObjectsSortMode.None))
                Destroy(projectile.gameObject);

            WorldReset?.Invoke();
        }

        private IEnumerator DeathSequence()
        {
            // This is set first so kills during the wait are ignored.
            _dying = true;

            if (_controller != null) _controller.enabled = false;
            _player.enabled = false;                 // doubles as "not grounded", so the flattened sprite doesn't jitter on the floor

            if (_rb != null)
            {
                _rb.linearVelocity = Vector2.zero;
                _rb.simulated = false;               // freeze so it doesn't fall or collide while it flattens
            }

            float wait = _animator.PlayDeath();
            float fadeStart = wait * 0.55f;
            // The fade runs over the last 45% of the wait. With wait = 1, the fade starts at 0.55
            // and alpha is 0.5 at t = 0.775. If wait is zero or less, the loop never runs and the
            // respawn happens right away.
            for (float t = 0; t < wait; t += Time.deltaTime)
            {
                if (_sr != null && t > fadeStart)
                {
                    Color c = _sr.color;
                    c.a = Mathf.Clamp01(1f - (t - fadeStart) / (wait - fadeStart));
                    _sr.color = c;
                }
                yield return null;
            }

            ResetWorld();

            if (_rb != null) _rb.simulated = true;
            _player.Respawn(_spawn + Vector2.up * _dropIn);
            if (_sr != null)
            {
                // The fade left alpha near zero.
                Color c = _sr.color;
                c.a = 1f;
                _sr.color = c;
            }
            _player.enabled = true;                  // before the drop, so the landing still detects ground
            if (_controller != null) _controller.enabled = true;
            _animator.ClearDeath();
            _animator.ArmLanding();                  // the drop lands like any fall — kick/dust/bump
            _dying = false;
        }

        public void ReachExit()
        {
            if (LevelComplete) return;
            LevelComplete = true;
            AudioManager.Exit();
            OnExit?.Invoke();
            // Freezing time halts physics. RunTime is already frozen by LevelComplete.
            Time.timeScale = 0f;
            Debug.Log($"Level complete! time={RunTime:F2} deaths={Deaths}");
        }
    }
}
