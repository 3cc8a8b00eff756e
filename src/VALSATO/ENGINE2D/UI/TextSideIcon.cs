using UnityEngine;

namespace VALSATO.ENGINE2D.UI
{
    using TMPro;

    /// <summary>
    /// Runs in edit mode so the icon position can be seen without playing.
    /// </summary>
    [ExecuteInEditMode]
    public class TextSideIcon : MonoBehaviour
    {
        public TextMeshProUGUI tmpText;
        public int character;
        [Range(0,3)]
        public int characterVertexIndex = 1;

        public Vector3 offset;

        RectTransform rectTransform;

        void Update()
        {
            if (rectTransform == null)
                rectTransform = GetComponent<RectTransform>();

            // Both bounds are checked because meshInfo and vertexCount change whenever the text is
            // rebuilt.
            if (tmpText != null && tmpText.textInfo.meshInfo.Length > character)
            {
                var info = tmpText.textInfo.meshInfo[character];
                if (info.vertexCount > characterVertexIndex)
                {
                    Vector3 pos = info.vertices[characterVertexIndex];
                    // The vertex is in the text mesh's local space; offset is added after it.
                    rectTransform.anchoredPosition = pos + offset;
                }
            }
        }
    }
}
