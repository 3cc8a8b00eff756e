/*
 * Save slot button that reports its slot number to the owning SavePanel when clicked; SavePanel
 * assigns both hidden fields at start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SaveButton : MonoBehaviour
{
    [HideInInspector]
    public SavePanel savePanel;
    [HideInInspector]
    public int ButtonNum;

    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(onClick);
    }

    void onClick()
    {
        savePanel.ButtonClick(ButtonNum);
    }
}
