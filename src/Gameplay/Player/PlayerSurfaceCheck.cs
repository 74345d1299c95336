using UnityEngine;

namespace GraviJump.Gameplay.Player
{
    /// <summary>
    /// Small overlap probe on the gravity side of the player's collider. Keeping it separate from
    /// movement lets ground, wall, platform, slide, and cavity checks grow independently.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Collider2D))]
    public sealed class PlayerSurfaceCheck : MonoBehaviour
    {
        [Tooltip("Radius of the overlap probe at the gravity-side edge of the collider.")]
        [SerializeField] private float _checkRadius = 0.15f;

        [Tooltip("Layers that count as ground. Defaults to everything; the player's own collider and triggers are always ignored.")]
        [SerializeField] private LayerMask _groundMask = ~0;

        private Collider2D _collider;
        private ContactFilter2D _filter;
        private readonly Collider2D[] _hits = new Collider2D[4];

        private void Awake()
        {
            _collider = GetComponent<Collider2D>();
            _filter = new ContactFilter2D
            {
                useLayerMask = true,
                layerMask = _groundMask,
                useTriggers = false,
            };
        }

        public bool IsGrounded(GravityDirection gravity)
        {
            Vector2 direction = gravity.ToVector2();
            Bounds bounds = _collider.bounds;

            // Project the collider extents onto the gravity axis to find the gravity-side boundary.
            float halfSize = Mathf.Abs(Vector2.Dot(bounds.extents, direction));
            Vector2 probe = (Vector2)bounds.center + direction * halfSize;

            int count = Physics2D.OverlapCircle(probe, _checkRadius, _filter, _hits);
            for (int i = 0; i < count; i++)
            {
                if (_hits[i] != _collider)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
