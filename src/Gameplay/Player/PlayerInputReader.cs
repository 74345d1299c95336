/*
 * Wraps the Gameplay map of InputActions: callbacks store the latest move vector and raise
 * one-frame flags for jump, interact and pause, which LateUpdate clears after scripts have read
 * them in Update. Subscriptions follow enable and disable, and the actions object is disposed on
 * destroy.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace GraviJump.Gameplay.Player
{
    /// <summary>
    /// Device-neutral state built on <see cref="InputActions"/>; gameplay should consume this
    /// rather than reading raw Keyboard or Gamepad controls.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class PlayerInputReader : MonoBehaviour
    {
        private InputActions _actions;

        public Vector2 MoveIntent { get; private set; }
        public bool JumpPressedThisFrame { get; private set; }
        public bool InteractPressedThisFrame { get; private set; }
        public bool PausePressedThisFrame { get; private set; }

        private void Awake()
        {
            if (_actions == null)
            {
                _actions = new InputActions();
            }
        }

        private void OnEnable()
        {
            if (_actions == null)
            {
                _actions = new InputActions();
            }

            _actions.Gameplay.Enable();
            _actions.Gameplay.Move.performed += OnMove;
            // Canceled fires on release and reads a zero vector, returning MoveIntent to zero;
            // without it movement would stay at the last value.
            _actions.Gameplay.Move.canceled += OnMove;
            _actions.Gameplay.Jump.performed += OnJump;
            _actions.Gameplay.Interact.performed += OnInteract;
            _actions.Gameplay.Pause.performed += OnPause;
        }

        private void OnDisable()
        {
            if (_actions == null)
            {
                return;
            }

            // Unsubscribing before disabling keeps a later OnEnable from adding a second copy of
            // each handler.
            _actions.Gameplay.Move.performed -= OnMove;
            _actions.Gameplay.Move.canceled -= OnMove;
            _actions.Gameplay.Jump.performed -= OnJump;
            _actions.Gameplay.Interact.performed -= OnInteract;
            _actions.Gameplay.Pause.performed -= OnPause;
            _actions.Gameplay.Disable();
        }

        private void OnDestroy()
        {
            _actions?.Dispose();
            _actions = null;
        }

        private void LateUpdate()
        {
            // Flags raised by callbacks stay true for the Update calls of their frame and are
            // reset here, after all Update calls have run.
            JumpPressedThisFrame = false;
            InteractPressedThisFrame = false;
            PausePressedThisFrame = false;
        }

        private void OnMove(InputAction.CallbackContext ctx)
        {
            MoveIntent = ctx.ReadValue<Vector2>();
        }

        private void OnJump(InputAction.CallbackContext _)
        {
            JumpPressedThisFrame = true;
        }

        private void OnInteract(InputAction.CallbackContext _)
        {
            InteractPressedThisFrame = true;
        }

        private void OnPause(InputAction.CallbackContext _)
        {
            PausePressedThisFrame = true;
        }
    }
}
