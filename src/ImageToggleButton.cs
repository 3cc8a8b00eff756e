/*
 * Flips a two-state flag on each Button click and shows OnSprite while the flag is true and
 * NormalSprite while it is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageToggleButton : MonoBehaviour
{
    public Sprite NormalSprite;
    public Sprite OnSprite;
    public bool toggle;

	// Use this for initialization
	public void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        Toggle(!toggle);
    }
	
    /// <summary>
    /// Setting the state here also swaps the sprite, so callers can change the look without a
    /// click.
    /// </summary>
    public void Toggle(bool b)
    {
        toggle = b;
        if(b)
        GetComponent<Image>().sprite = OnSprite;
        else
            GetComponent<Image>().sprite = NormalSprite;
    }
}
