/*
 * Wires the Play and Quit buttons in Awake. Play opens the level-select panel when one is
 * assigned; otherwise it loads catalog index 0 directly.
 */
using GraviJump.Core;
using UnityEngine;
using UnityEngine.UI;

namespace GraviJump.UI
{
    /// <summary>
    /// Main-menu buttons. They wire themselves in Awake, so the buttons work
    /// without Inspector OnClick hookups.
    /// </summary>
    public sealed class MainMenuController : MonoBehaviour
    {
        [SerializeField] private Button _playButton;
        [SerializeField] private Button _quitButton;
        [Tooltip("Optional: if set, Play opens the level-select grid instead of jumping to level 1.")]
        [SerializeField] private LevelSelectPanel _levelSelect;

        /// <summary>
        /// The null checks let either button be left unassigned in the Inspector without throwing.
        /// </summary>
        private void Awake()
        {
            if (_playButton != null)
                _playButton.onClick.AddListener(Play);
            if (_quitButton != null)
                _quitButton.onClick.AddListener(Quit);
        }

        public void Play()
        {
            if (_levelSelect != null)
                _levelSelect.Show();
            else
                SceneRouter.LoadLevelByIndex(0);
        }

        public void Quit()
        {
            // Application.Quit is ignored in the editor, so Quit seems to do nothing there.
            Application.Quit();
        }
    }
}
