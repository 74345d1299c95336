/*
 * Each frame copies the reader's movement vector into the motor and forwards a jump press as a
 * buffered request.
 */
using UnityEngine;

namespace GraviJump.Gameplay.Player
{
    /// <summary>
    /// Bridges player input to motor intentions.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(PlayerInputReader))]
    [RequireComponent(typeof(PlayerMotor))]
    public sealed class PlayerController : MonoBehaviour
    {
        private PlayerInputReader _input;
        private PlayerMotor _motor;

        private void Awake()
        {
            _input = GetComponent<PlayerInputReader>();
            _motor = GetComponent<PlayerMotor>();
        }

        private void Update()
        {
            _motor.MoveIntent = _input.MoveIntent;

            // The flag is only true until the reader's LateUpdate clears it; the motor's buffer
            // lets a press made between physics steps still count.
            if (_input.JumpPressedThisFrame)
            {
                _motor.RequestJump();
            }
        }
    }
}
