/*
 * Animates text appearing. Letter spacing and alpha restart from FirstCharacterSpace and 0, then
 * ease each frame toward TargetCharacterSpace and full opacity. The restart happens whenever the
 * text changes, and also on enable when eventType is ENABLED.
 */
using UnityEngine;
using TMPro;

namespace VALSATO.ENGINE2D.UI.Effect
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TMPText_AppearEffect : MonoBehaviour
    {
        public enum AppearEvent
        {
            ENABLED,
            TEXT_CHANGED
        }

        public AppearEvent eventType;
        TextMeshProUGUI tmp;

        public float TargetCharacterSpace;
        public float FirstCharacterSpace = -15;
        float currentCharacterSpacing = -10;
        float CurrentAlpha;

        string prevText;

        void Update()
        {
            // Apply runs before the change check, so a new text first shows the old eased values
            // for one frame.
            Apply();

            if (tmp == null)
                tmp = GetComponent<TextMeshProUGUI>();
            if (prevText != tmp.text)
            {
                ResetToStart();
                prevText = tmp.text;
            }
        }

        void Apply()
        {
            if (tmp == null)
                tmp = GetComponent<TextMeshProUGUI>();

            // Each frame closes a deltaTime×2 share of the gap, about 3.3% at 60 fps, so spacing
            // eases in exponentially. Alpha moves twice as fast.
            currentCharacterSpacing = Mathf.Lerp(currentCharacterSpacing, TargetCharacterSpace, Time.deltaTime * 2);

            CurrentAlpha = Mathf.Lerp(CurrentAlpha, 1.0f, Time.deltaTime * 4);

            // The color is set to white every frame, which replaces any color given to this text
            // elsewhere.
            tmp.color = new Color(1, 1, 1, CurrentAlpha);

            tmp.characterSpacing = currentCharacterSpacing;
        }

        void ResetToStart()
        {
            if (tmp == null)
                tmp = GetComponent<TextMeshProUGUI>();

            currentCharacterSpacing = FirstCharacterSpace;
            CurrentAlpha = 0;
        }

        void OnEnable()
        {
            if (eventType == AppearEvent.ENABLED)
                ResetToStart();
        }

        void OnDisable()
        {
            if (eventType == AppearEvent.ENABLED)
            {
                // Applying right after the reset leaves the text nearly clear and tight while it
                // is disabled, so it starts hidden when enabled again.
                ResetToStart();
                Apply();
            }
        }
    }
}
