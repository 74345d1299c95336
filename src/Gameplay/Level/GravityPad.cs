/*
 * Sets the touching player's gravity to the pad's configured direction, reacting to both solid
 * contacts and trigger overlaps so the pad works with either collider setup.
 */
using GraviJump.Gameplay.Player;
using UnityEngine;

namespace GraviJump.Gameplay.Level
{
    /// <summary>
    /// Collision trigger that sets the player's gravity direction.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Collider2D))]
    public sealed class GravityPad : MonoBehaviour
    {
        [SerializeField] private GravityDirection _direction = GravityDirection.Up;

        public GravityDirection Direction => _direction;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            TryFlip(collision.collider);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            TryFlip(other);
        }

        private void TryFlip(Collider2D other)
        {
            // Colliders without a PlayerMotor are ignored; repeated contacts are harmless because
            // SetGravityDirection does nothing when the direction is unchanged.
            if (other.TryGetComponent<PlayerMotor>(out var motor))
            {
                motor.SetGravityDirection(_direction);
            }
        }
    }
}
