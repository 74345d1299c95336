/*
 * Builds a translucent button at runtime in the first Canvas found and wires it to the first
 * FollowCamera in the scene. Start creates the button and its label, each click asks the camera to
 * toggle its mode, and UpdateLabel then rewrites the label from the camera's current mode.
 */
using GraviJump.Gameplay.Level;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GraviJump.UI
{
    /// <summary>
    /// Tiny camera-mode switcher: a corner button at runtime cycles the level camera between
    /// Whole-map and Follow.
    /// </summary>
    public sealed class CameraModeToggle : MonoBehaviour
    {
        private FollowCamera _cam;
        private TextMeshProUGUI _label;

        private void Start()
        {
            _cam = FindFirstObjectByType<FollowCamera>();
            var canvas = FindFirstObjectByType<Canvas>();
            // If either object is missing at Start, no button is built, so OnClick can never fire.
            if (_cam == null || canvas == null) return;

            var go = new GameObject("CameraToggleButton",
                typeof(RectTransform), typeof(CanvasRenderer), typeof(Image), typeof(Button));
            go.transform.SetParent(canvas.transform, false);
            var rt = (RectTransform)go.transform;
            // Anchor and pivot both sit at the top-left corner, so the position below is 24 units
            // right and 104 down from that corner.
            rt.anchorMin = rt.anchorMax = new Vector2(0f, 1f);
            rt.pivot = new Vector2(0f, 1f);
            rt.anchoredPosition = new Vector2(24f, -104f);
            rt.sizeDelta = new Vector2(200f, 64f);
            go.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
            go.GetComponent<Button>().onClick.AddListener(OnClick);

            var labelGo = new GameObject("Label", typeof(RectTransform), typeof(CanvasRenderer), typeof(TextMeshProUGUI));
            labelGo.transform.SetParent(go.transform, false);
            var lrt = (RectTransform)labelGo.transform;
            // The label stretches to fill the whole button, with zero inset on every side.
            lrt.anchorMin = Vector2.zero; lrt.anchorMax = Vector2.one;
            lrt.offsetMin = lrt.offsetMax = Vector2.zero;
            _label = labelGo.GetComponent<TextMeshProUGUI>();
            _label.alignment = TextAlignmentOptions.Center;
            _label.fontSize = 26f;
            _label.color = Color.white;
            UpdateLabel();
        }

        private void OnClick()
        {
            // The camera is looked up again here in case it has been destroyed since Start.
            if (_cam == null) _cam = FindFirstObjectByType<FollowCamera>();
            if (_cam == null) return;
            _cam.ToggleMode();
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            // Any mode other than Static is shown as Follow.
            if (_label != null && _cam != null)
                _label.text = _cam.CurrentMode == FollowCamera.Mode.Static ? "Cam: Map" : "Cam: Follow";
        }
    }
}
