using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ButtonSE : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Adds the trigger at runtime, so LoadSavePanel-style lookups for EventTrigger find it on
        // these buttons.
        gameObject.AddComponent<EventTrigger>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
