/*
 * Frames a 2D level with an orthographic camera in one of two modes. At Start it finds the first
 * PlayerMotor as the target, measures the level from collidable sprite and tilemap renderers, and
 * derives a fixed centre and size that fit it. ApplyMode sets the size first and then, in Follow
 * mode, the position, because Clamp reads the current orthographic size. LateUpdate eases toward
 * the clamped player position only in Follow mode. Awake must run before Start so the cached
 * Camera exists.
 */
using GraviJump.Gameplay.Player;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace GraviJump.Gameplay.Level
{
    /// <summary>
    /// Camera controller with two framing modes the player can toggle:
    /// - Static: the whole level fits on screen and never scrolls (default).
    /// - Follow: zoomed-in view that tracks the player.
    /// Both are clamped to the level bounds so no out-of-bounds black is shown.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public sealed class FollowCamera : MonoBehaviour
    {
        public enum Mode
        {
            Static,
            Follow,
        }

        [SerializeField] [Tooltip("Default framing. Static = whole level visible; Follow = zoomed-in tracking.")]
        private Mode _mode = Mode.Static;
        [SerializeField] private float _smoothTime = 0.15f;
        [SerializeField] [Tooltip("Orthographic size used in Follow mode (zoomed in). Clamped to the static fit size.")]
        private float _followOrtho = 7f;

        private Transform _target;
        private Camera _camera;
        private Bounds _bounds;
        private bool _hasBounds;
        private Vector3 _velocity;
        private float _staticOrtho;
        private Vector3 _staticCenter;

        public Mode CurrentMode => _mode;

        private void Awake()
        {
            _camera = GetComponent<Camera>();
        }

        private void Start()
        {
            var motor = Object.FindFirstObjectByType<PlayerMotor>();
            // With no PlayerMotor in the scene, Follow mode keeps the zoomed size but never moves
            // the camera.
            if (motor != null) _target = motor.transform;

            ComputeBounds();
            float z = transform.position.z;
            if (_hasBounds)
            {
                _staticCenter = new Vector3(_bounds.center.x, _bounds.center.y, z);
                // The larger of the vertical half-height and the half-width turned into height
                // sets the fit, plus a 0.5 margin. For extents (12, 5) and aspect 1.778, 12 /
                // 1.778 = 6.75, which beats 5, so the size is 7.25. The 0.01 floor keeps a zero
                // aspect from dividing by zero.
                _staticOrtho = Mathf.Max(_bounds.extents.y, _bounds.extents.x / Mathf.Max(0.01f, _camera.aspect)) + 0.5f;
            }
            else
            {
                // Without bounds, Static mode keeps the camera's scene placement and inspector
                // size.
                _staticCenter = transform.position;
                _staticOrtho = _camera.orthographicSize;
            }

            ApplyMode(snap: true);
        }

        public void ToggleMode()
        {
            _mode = _mode == Mode.Static ? Mode.Follow : Mode.Static;
            ApplyMode(snap: true);
        }

        private void ApplyMode(bool snap)
        {
            if (_mode == Mode.Static)
            {
                _camera.orthographicSize = _staticOrtho;
                transform.position = _staticCenter;
                return;
            }

            // Zoomed-in follow view (never zoom in beyond the level).
            _camera.orthographicSize = Mathf.Min(_followOrtho, _staticOrtho);
            // Snapping puts the camera on the player at once; otherwise SmoothDamp would drift
            // slowly from wherever Static mode left it.
            if (snap && _target != null)
            {
                transform.position = Clamp(new Vector3(_target.position.x, _target.position.y, transform.position.z));
            }
        }

        private void LateUpdate()
        {
            if (_mode != Mode.Follow || _target == null) return;

            Vector3 desired = Clamp(new Vector3(_target.position.x, _target.position.y, transform.position.z));
            // _velocity carries SmoothDamp's speed from frame to frame and is not reset when the
            // mode changes.
            transform.position = Vector3.SmoothDamp(transform.position, desired, ref _velocity, _smoothTime);
        }

        /// <summary>Union of ground/walls (not decorations, not the player) so the camera never shows past the level.</summary>
        private void ComputeBounds()
        {
            _hasBounds = false;
            var renderers = Object.FindObjectsByType<Renderer>(FindObjectsSortMode.None);
            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer r = renderers[i];
                // Skip any renderer under the player, anything that is not a sprite or tilemap,
                // and anything without a Collider2D on the same object.
                if (r.GetComponentInParent<PlayerMotor>() != null) continue;
                if (!(r is SpriteRenderer || r is TilemapRenderer)) continue;
                if (r.GetComponent<Collider2D>() == null) continue;

                // The first match seeds the bounds, because encapsulating into a default zero-size
                // Bounds would also pull in the world origin.
                if (!_hasBounds)
                {
                    _bounds = r.bounds;
                    _hasBounds = true;
                }
                else
                {
                    _bounds.Encapsulate(r.bounds);
                }
            }
        }

        private Vector3 Clamp(Vector3 p)
        {
            // With no bounds, the position passes through unchanged.
            if (!_hasBounds) return p;

            float halfHeight = _camera.orthographicSize;
            float halfWidth = halfHeight * _camera.aspect;

            // If the level is narrower than the view, lock that axis to the level centre (no horizontal scroll).
            p.x = _bounds.size.x > 2f * halfWidth
                ? Mathf.Clamp(p.x, _bounds.min.x + halfWidth, _bounds.max.x - halfWidth)
                : _bounds.center.x;

            // For a level spanning y 0 to 20 with halfHeight 7, 20 > 14, so y is clamped to [7,
            // 13]. A level only 12 tall locks y to its centre, 6.
            p.y = _bounds.size.y > 2f * halfHeight
                ? Mathf.Clamp(p.y, _bounds.min.y + halfHeight, _bounds.max.y - halfHeight)
                : _bounds.center.y;

            return p;
        }
    }
}
