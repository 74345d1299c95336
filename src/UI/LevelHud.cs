/*
 * Shows the level's display name once at Start, then each frame copies LevelManager's run time and
 * death count into text fields. Any text field left unassigned is skipped.
 */
using GraviJump.Core;
using GraviJump.Gameplay.Level;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GraviJump.UI
{
    /// <summary>
    /// Simple per-level HUD: level name, the run timer, and the death count.
    /// Assign the three text fields in the scene.
    /// </summary>
    public sealed class LevelHud : MonoBehaviour
    {
        [SerializeField] private TMP_Text _levelNameText;
        [SerializeField] private TMP_Text _timerText;
        [SerializeField] private TMP_Text _deathsText;

        private void Start()
        {
            if (_levelNameText != null)
            {
                int i = LevelCatalog.IndexOfScene(SceneManager.GetActiveScene().name);
                // A negative index means the catalog has no entry for this scene, so the raw scene
                // name is shown.
                _levelNameText.text = i >= 0 ? LevelCatalog.Get(i).DisplayName : SceneManager.GetActiveScene().name;
            }
        }

        private void Update()
        {
            var lm = LevelManager.Instance;
            // With no LevelManager, the timer and death texts keep whatever they last showed.
            if (lm == null) return;

            if (_timerText != null) _timerText.text = FormatTime(lm.RunTime);
            if (_deathsText != null) _deathsText.text = "Deaths " + lm.Deaths;
        }

        private static string FormatTime(float seconds)
        {
            if (seconds < 0f) seconds = 0f;
            // The time is truncated to tenths, not rounded: 125.37 s gives 1253 tenths, so m = 2
            // and s = 5.3, shown as "02:05.3".
            int tenths = (int)(seconds * 10f);
            int m = tenths / 600;
            float s = (tenths % 600) / 10f;
            return m.ToString("00") + ":" + s.ToString("00.0");
        }
    }
}
