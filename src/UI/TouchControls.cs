using GraviJump.Core;
using GraviJump.Gameplay.Level;
using UnityEngine;
using UnityEngine.UI;

namespace GraviJump.UI
{
    /// <summary>
    /// On-screen controls for touch devices. The movement stick and jump button
    /// show on mobile platforms, or everywhere when _alwaysShow is set, so the
    /// overlay can be previewed from the editor. The pause button shows on
    /// every platform while the game is running.
    /// </summary>
    public sealed class TouchControls : MonoBehaviour
    {
        [Tooltip("Holder for the on-screen controls. Kept active; children are toggled individually.")]
        [SerializeField] private GameObject _controlsRoot;
        [SerializeField] private Button _pauseButton;

        [Header("Mobile stick tuning (safe to tweak live in the Inspector)")]
        [Tooltip("Uniform scale for the movement stick + jump button. Below 1 makes the overlay smaller.")]
        [Range(0.4f, 1f)]
        [SerializeField] private float _controlsScale = 0.8f;
        [Tooltip("Opacity of the movement stick + jump button. Higher is more solid/visible.")]
        [Range(0.2f, 1f)]
        [SerializeField] private float _controlsOpacity = 0.9f;

        // When true the movement stick and jump button stay on regardless of
        // platform so they can be previewed and tuned from the editor.
        [Tooltip("Force the movement stick + jump button to show even on desktop (editor preview).")]
        [SerializeField] private bool _alwaysShow;

        private PausePanel _pausePanel;

        // Children are toggled individually rather than deactivating
        // _controlsRoot, so the pause button stays usable on every platform.
        private GameObject _moveStick;
        private GameObject _jumpButton;

        private void Awake()
        {
            _pausePanel = FindFirstObjectByType<PausePanel>();
            if (_pauseButton != null)
                _pauseButton.onClick.AddListener(OnPausePressed);

            if (_controlsRoot != null)
            {
                var move = _controlsRoot.transform.Find("StickBase");
                if (move != null) _moveStick = move.gameObject;
                var jump = _controlsRoot.transform.Find("JumpButton");
                if (jump != null) _jumpButton = jump.gameObject;
            }

            ApplyControlsTuning();
        }

        // Size + opacity so the overlay is smaller and less dominant (it could
        // cover the player). Values are Inspector-tunable for playtest iteration.
        private void ApplyControlsTuning()
        {
            foreach (var ui in new[] { _moveStick, _jumpButton })
            {
                if (ui == null)
                    continue;
                ui.transform.localScale = Vector3.one * _controlsScale;
                var group = ui.GetComponent<CanvasGroup>();
                if (group == null)
                    group = ui.AddComponent<CanvasGroup>();
                group.alpha = _controlsOpacity;
            }
        }

        private void OnPausePressed()
        {
            if (_pausePanel == null)
                _pausePanel = FindFirstObjectByType<PausePanel>();
            if (_pausePanel != null)
                _pausePanel.TogglePause();
        }

        private void Update()
        {
            var manager = LevelManager.Instance;
            bool canInteract = Time.timeScale > 0f
                && (manager == null || !manager.LevelComplete);
            SetActive(_pauseButton != null ? _pauseButton.gameObject : null, canInteract);

            // Movement stick + jump button appear on mobile devices (or when
            // _alwaysShow is checked to preview in the editor).
            bool showMovement = canInteract && (_alwaysShow || Application.isMobilePlatform);
            SetActive(_moveStick, showMovement);
            SetActive(_jumpButton, showMovement);
        }

        private static void SetActive(GameObject go, bool active)
        {
            if (go != null && go.activeSelf != active)
                go.SetActive(active);
        }
    }
}
