/*
 * Shows a hover effect by enabling targetComponent and activating targetObject when the pointer
 * enters, and turning both off when it leaves. Either target may be left null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VALSATO.ENGINE2D.UI.Effect
{
    public class ButtonEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public MonoBehaviour targetComponent;
        public GameObject targetObject;

        public void OnPointerEnter(PointerEventData pd)
        {
            // Each change is made only when the state differs from the one wanted.
            if (targetComponent != null && targetComponent.enabled == false)
                targetComponent.enabled = true;
            if(targetObject != null && targetObject.activeSelf == false)
                targetObject.SetActive(true);
        }

        public void OnPointerExit(PointerEventData pd)
        {
            if (targetComponent != null && targetComponent.enabled == true)
                targetComponent.enabled = false;
            if (targetObject != null && targetObject.activeSelf == true)
                targetObject.SetActive(false);
        }
    }
}
