using GraviJump.Core;
using GraviJump.Gameplay.Level;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GraviJump.UI
{
    /// <summary>
    /// When the player clears the exit gate, this panel shows the run time, the
    /// death count and the Replay/Next/MainMenu buttons. The buttons call
    /// SceneRouter directly in code rather than through a serialized
    /// UnityEvent. Next hides itself on the catalog's final level via
    /// SceneRouter.CurrentHasNextLevel.
    /// </summary>
    public sealed class WinPanel : MonoBehaviour
    {
        [SerializeField] private GameObject _root; // shown on win; starts hidden
        [SerializeField] private TMP_Text _statsText;
        [SerializeField] private Button _replayButton;
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _menuButton;

        private void Awake()
        {
            if (_root != null)
                _root.SetActive(false);
            if (_replayButton != null)
                _replayButton.onClick.AddListener(SceneRouter.ReloadCurrent);
            if (_nextButton != null)
                _nextButton.onClick.AddListener(SceneRouter.LoadNextLevel);
            if (_menuButton != null)
                _menuButton.onClick.AddListener(SceneRouter.LoadMainMenu);
        }

        private void Start()
        {
            // Hooked here and unhooked in OnDestroy.
            if (LevelManager.Instance != null)
                LevelManager.Instance.OnExit += Show;
        }

        private void OnDestroy()
        {
            if (LevelManager.Instance != null)
                LevelManager.Instance.OnExit -= Show;
        }

        private void Show()
        {
            if (_root != null)
                _root.SetActive(true);

            var manager = LevelManager.Instance;
            if (_statsText != null && manager != null)
                _statsText.text = "Time  " + manager.RunTime.ToString("F1") + "s\nDeaths  " + manager.Deaths;
            if (_nextButton != null)
                _nextButton.gameObject.SetActive(SceneRouter.CurrentHasNextLevel());
        }
    }
}
