using System;
using UnityEngine.InputSystem;

namespace GraviJump
{
    /// <summary>
    /// The game's input actions. Gameplay: Move (arrow keys and WASD), Jump (Space),
    /// Interact (E) and Pause (Escape).
    /// </summary>
    public sealed class InputActions : IDisposable
    {
        public InputActions()
        {
            Gameplay = new GameplayActions(new InputActionMap());
        }

        public GameplayActions Gameplay { get; }

        public void Dispose()
        {
            Gameplay.Map.Dispose();
        }

        public sealed class GameplayActions
        {
            internal readonly InputActionMap Map;

            internal GameplayActions(InputActionMap map)
            {
                Map = map;
                Move = map.AddAction("Move");
                Move.AddCompositeBinding("2DVector")
                    .With("Up", "<Keyboard>/upArrow")
                    .With("Down", "<Keyboard>/downArrow")
                    .With("Left", "<Keyboard>/leftArrow")
                    .With("Right", "<Keyboard>/rightArrow");
                Move.AddCompositeBinding("2DVector")
                    .With("Up", "<Keyboard>/w")
                    .With("Down", "<Keyboard>/s")
                    .With("Left", "<Keyboard>/a")
                    .With("Right", "<Keyboard>/d");
                Jump = map.AddAction("Jump").AddBinding("<Keyboard>/space");
                Interact = map.AddAction("Interact").AddBinding("<Keyboard>/e");
                Pause = map.AddAction("Pause").AddBinding("<Keyboard>/escape");
            }

            public InputAction Move { get; }
            public InputAction Jump { get; }
            public InputAction Interact { get; }
            public InputAction Pause { get; }

            public void Enable() => Map.Enable();

            public void Disable() => Map.Disable();
        }
    }
}
