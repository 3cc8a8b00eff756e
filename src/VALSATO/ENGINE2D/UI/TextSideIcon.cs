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

            // Both bounds are checked because characterCount and vertexCount change whenever the
            // text is rebuilt. meshInfo is per material, so the character's own entry says which
            // mesh holds its vertices and where they start.
            if (tmpText != null && tmpText.textInfo.characterCount > character)
            {
                var ch = tmpText.textInfo.characterInfo[character];
                var info = tmpText.textInfo.meshInfo[ch.materialReferenceIndex];
                if (info.vertexCount > ch.vertexIndex + characterVertexIndex)
                {
                    Vector3 pos = info.vertices[ch.vertexIndex + characterVertexIndex];
                    // The vertex is in the text mesh's local space; offset is added after it.
                    rectTransform.anchoredPosition = pos + offset;
                }
            }
        }
    }
}
