using GraviJump.Core;
using GraviJump.Gameplay.Level;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace GraviJump.UI
{
    /// <summary>
    /// Pauses the run by flipping Time.timeScale. Escape toggles the pause,
    /// the resume button ends it, and R reloads the current level.
    /// </summary>
    public sealed class PausePanel : MonoBehaviour
    {
        [SerializeField] private GameObject _root;
        [SerializeField] private Button _resumeButton;
        [SerializeField] private Button _restartButton;
        [SerializeField] private Button _menuButton;

        private bool _paused;

        private void Awake()
        {
            if (_root != null)
                _root.SetActive(false);
            if (_resumeButton != null)
                _resumeButton.onClick.AddListener(Resume);
            if (_restartButton != null)
                _restartButton.onClick.AddListener(SceneRouter.ReloadCurrent);
            if (_menuButton != null)
                _menuButton.onClick.AddListener(SceneRouter.LoadMainMenu);
        }

        private void Update()
        {
            var keyboard = Keyboard.current;
            if (keyboard == null)
                return;
            if (keyboard.rKey.wasPressedThisFrame)
            {
                SceneRouter.ReloadCurrent();
                return;
            }
            if (!keyboard.escapeKey.wasPressedThisFrame)
                return;
            TogglePause();
        }

        /// <summary>
        /// Toggles pause. It is ignored once the level has been won. The method
        /// is public so that the TouchControls pause button can reuse this
        /// toggle.
        /// </summary>
        public void TogglePause()
        {
            var manager = LevelManager.Instance;
            if (manager != null && manager.LevelComplete)
                return;
            if (_paused)
                Resume();
            else
                Pause();
        }

        private void Pause()
        {
            _paused = true;
            Time.timeScale = 0f;
            if (_root != null)
                _root.SetActive(true);
        }

        /// <summary>Unpauses the run and hides the panel.</summary>
        public void Resume()
        {
            _paused = false;
            Time.timeScale = 1f;
            if (_root != null)
                _root.SetActive(false);
        }

        private void OnDisable()
        {
            if (_paused)
                Time.timeScale = 1f; // never leave the game frozen by accident
        }
    }
}
