using TMPro;
using UnityEngine;

namespace GraviJump.UI
{
    /// <summary>
    /// Stamps Application.version into a display label at runtime, so the label
    /// always shows the live build version rather than a hardcoded string.
    /// </summary>
    [RequireComponent(typeof(TMP_Text))]
    public sealed class VersionLabel : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<TMP_Text>().text = "v" + Application.version;
        }
    }
}
