using UnityEngine;

namespace GraviJump.Gameplay.Player
{
    /// <summary>
    /// Smoothly aligns the actor's local-up with the current gravity vector.
    /// Rotates only the physics body; visuals belong to a child node.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(PlayerMotor))]
    public sealed class PlayerRotator : MonoBehaviour
    {
        [Tooltip("Degrees/second toward the target orientation. ~1200 ≈ 0.15 s for a 180° flip. Use a very large value for an instant snap (original-faithful).")]
        [SerializeField] private float _rotationSpeed = 1200f;

        private PlayerMotor _motor;

        private void Awake()
        {
            _motor = GetComponent<PlayerMotor>();
        }

        private void Update()
        {
            float targetAngle = _motor.CurrentGravity.ToZRotation();
            float current = transform.eulerAngles.z;
            float next = Mathf.MoveTowardsAngle(current, targetAngle, _rotationSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Euler(0f, 0f, next);
        }
    }
}
