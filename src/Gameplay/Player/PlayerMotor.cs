/*
 * Integrates velocity by hand in a frame built from the current gravity: each physics step splits
 * velocity into a plane speed along the ground tangent and a fall speed along gravity, eases plane
 * speed toward input, adds gravity, applies any buffered jump and writes the sum back. Because the
 * split is redone every step, a gravity change takes effect on the next step.
 */
using GraviJump.Audio;
using UnityEngine;

namespace GraviJump.Gameplay.Player
{
    /// <summary>
    /// Core movement: constant acceleration along the current ground plane and instant jumps
    /// along the inverse gravity direction. Gravity is applied manually so
    /// direction changes are immediate.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(PlayerSurfaceCheck))]
    public sealed class PlayerMotor : MonoBehaviour
    {
        [Header("Gravity")]
        [SerializeField] private float _gravityStrength = 29.4f;

        [Header("Movement")]
        [SerializeField] private float _maxSpeed = 4f;
        [SerializeField] private float _acceleration = 100f;
        [SerializeField] private float _deceleration = 100f;
        [Tooltip("Scales acceleration/deceleration while airborne. 1 = same as grounded (original-faithful).")]
        [Range(0f, 1f)]
        [SerializeField] private float _airControlMultiplier = 1f;

        [Header("Jump")]
        [SerializeField] private float _jumpVelocity = 13f;
        [Tooltip("How long a jump press stays valid waiting for the ground (seconds). Acts as a small jump buffer.")]
        [SerializeField] private float _jumpRequestLifetime = 0.1f;

        private Rigidbody2D _rigidbody;
        private PlayerSurfaceCheck _surfaceCheck;
        private float _jumpRequestExpiry = float.NegativeInfinity;

        public GravityDirection CurrentGravity { get; private set; }
        public bool IsGrounded { get; private set; }

        /// <summary>Horizontal (planar) movement intent in [-1, 1], set by PlayerController.</summary>
        public Vector2 MoveIntent { get; set; }

        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody2D>();
            _surfaceCheck = GetComponent<PlayerSurfaceCheck>();
            // Unity's own gravity is disabled so only the manual term in FixedUpdate pulls the
            // body.
            _rigidbody.gravityScale = 0f;
        }

        public void SetGravityDirection(GravityDirection direction)
        {
            // Same-direction calls return before the flip sound, so repeated pad contacts stay
            // silent.
            if (direction == CurrentGravity)
            {
                return;
            }
            CurrentGravity = direction;
            AudioManager.Flip();
        }

        /// <summary>Reposition and clear residual velocity on death/respawn.</summary>
        public void Respawn(Vector2 position)
        {
            transform.position = position;
            _rigidbody.linearVelocity = Vector2.zero;
            // Gravity is reset directly, bypassing SetGravityDirection, so a respawn plays no flip
            // sound.
            CurrentGravity = GravityDirection.Down;
        }

        public void RequestJump()
        {
            // The press stays valid for _jumpRequestLifetime, so a press up to 0.1 s before
            // touching ground still jumps.
            _jumpRequestExpiry = Time.time + _jumpRequestLifetime;
        }

        private void FixedUpdate()
        {
            Vector2 gravity = CurrentGravity.ToVector2();
            Vector2 tangent = new Vector2(-gravity.y, gravity.x);

            IsGrounded = _surfaceCheck.IsGrounded(CurrentGravity);

            Vector2 velocity = _rigidbody.linearVelocity;
            float planeSpeed = Vector2.Dot(velocity, tangent);
            float fallSpeed = Vector2.Dot(velocity, gravity);

            float targetPlaneSpeed = Vector2.Dot(MoveIntent, tangent);
            // Released input uses _deceleration, any input _acceleration; with a 0.02 s step, 100
            // * 0.02 = 2 units/s per step, so reaching 4 from rest takes two steps.
            float rate = Mathf.Approximately(targetPlaneSpeed, 0f) ? _deceleration : _acceleration;
            if (!IsGrounded)
            {
                rate *= _airControlMultiplier;
            }
            planeSpeed = Mathf.MoveTowards(planeSpeed, targetPlaneSpeed * _maxSpeed, rate * Time.fixedDeltaTime);

            fallSpeed += _gravityStrength * Time.fixedDeltaTime;

            if (IsGrounded && Time.time <= _jumpRequestExpiry)
            {
                // Negative fall speed moves away from gravity; clearing the expiry makes one press
                // give one jump.
                fallSpeed = -_jumpVelocity;
                _jumpRequestExpiry = float.NegativeInfinity;
                AudioManager.Jump();
            }

            _rigidbody.linearVelocity = tangent * planeSpeed + gravity * fallSpeed;
        }
    }
}
