/*
 * Finds its RectTransform and caches it the first time Update runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VALSATO.ENGINE2D.UI
{
    using TMPro;

    public class TextRotatorOnButtonHover : MonoBehaviour
    {
        public Button button;
        RectTransform cRect;

        void Update()
        {
            if (cRect == null)
                cRect = GetComponent<RectTransform>();
        }
    }
}
