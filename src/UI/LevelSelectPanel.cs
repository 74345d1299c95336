using GraviJump.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GraviJump.UI
{
    /// <summary>
    /// Level-select grid between the Main Menu and the levels. It builds one
    /// button per <see cref="LevelCatalog"/> entry at runtime by cloning a
    /// single inactive template button N times. Clicks go through
    /// <see cref="SceneRouter.LoadLevelByIndex"/>. Same pattern as
    /// MainMenuController: this script does all wiring in Awake, so no
    /// Inspector OnClick hookups are needed.
    /// </summary>
    public sealed class LevelSelectPanel : MonoBehaviour
    {
        [Tooltip("The panel container, toggled on Show/Hide. Starts hidden.")]
        [SerializeField] private GameObject _root;
        [Tooltip("Parent (with a layout group) the level buttons are added under.")]
        [SerializeField] private Transform _grid;
        [Tooltip("Inactive button cloned once per level; its TMP label is set per level.")]
        [SerializeField] private Button _buttonTemplate;
        [SerializeField] private Button _backButton;

        private bool _built;

        private void Awake()
        {
            if (_backButton != null)
                _backButton.onClick.AddListener(Hide);
            Build();
            Hide();
        }

        public void Show()
        {
            if (_root != null)
                _root.SetActive(true);
        }

        public void Hide()
        {
            if (_root != null)
                _root.SetActive(false);
        }

        private void Build()
        {
            if (_built || _buttonTemplate == null || _grid == null)
                return;
            _built = true;
            _buttonTemplate.gameObject.SetActive(false);
            for (int i = 0; i < LevelCatalog.Count; i++)
            {
                int index = i;
                var button = Instantiate(_buttonTemplate, _grid);
                button.gameObject.SetActive(true);
                button.name = "Level" + (i + 1) + "Button";
                var label = button.GetComponentInChildren<TMP_Text>();
                if (label != null)
                    label.text = LevelCatalog.Get(i).DisplayName;

                // Thumb child: shows a screenshot sprite from
                // Resources/LevelThumbs/<SceneName> when one exists. If the
                // sprite is missing, the image is hidden.
                var thumbTf = button.transform.Find("Thumb");
                if (thumbTf != null)
                {
                    var thumbImage = thumbTf.GetComponent<Image>();
                    var thumb = Resources.Load<Sprite>("LevelThumbs/" + LevelCatalog.Get(i).SceneName);
                    if (thumbImage != null && thumb != null)
                        thumbImage.sprite = thumb;
                    else if (thumbImage != null)
                        thumbImage.enabled = false; // blank rather than an empty image
                }

                button.onClick.AddListener(() => SceneRouter.LoadLevelByIndex(index));
            }
        }
    }
}
