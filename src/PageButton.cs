/*
 * Button that asks its panel to switch to page number page when clicked; SavePanel fills both
 * fields at start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PageButton : MonoBehaviour
{
    public int page;
    public FadeinPanel panel;

    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        panel.ChangePage(page);
    }
}
