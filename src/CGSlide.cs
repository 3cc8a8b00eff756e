/*
 * Shows the images of one CG set one at a time: SetCGSet resets to the first image, each click
 * advances and wraps to the start, and a right button release hides this panel together with
 * BackPanel. Images not unlocked in the system save show LockedImage instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class CGSlide : FadeinPanel
{
    RawImage image;
    CGSet m_set;
    int CurrentCG;

    public Texture2D LockedImage;

    public FadeinPanel BackPanel;

	// Use this for initialization
	void Start () {
        base.Start();
        CM.inputManager.OnRightButtonUp += OnRightButtonUp;
        GetComponent<Button>().onClick.AddListener(onClick);

        image = GetComponent<RawImage>();
	}

    public void SetCGSet(CGSet set)
    {
        CurrentCG = 0;
        m_set = set;
        SetImage();

        if(m_set.list.Count > 1)
        {
            GetComponent<Button>().interactable = true;
        }
        else
        {
            GetComponent<Button>().interactable = false;
        }
    }

    void SetImage()
    {
        if(CM.systemSave.isContainCg(m_set.list[CurrentCG].Name))
        {
            image.texture = Resources.Load(m_set.list[CurrentCG].Path) as Texture2D;
        }
        else
        {
            image.texture = LockedImage;
        }
    }

    void onClick()
    {
        // Wraps around, e.g. with 3 images index 2 goes back to 0.
        CurrentCG = (CurrentCG + 1) % m_set.list.Count;
        SetImage();
    }

    void OnRightButtonUp()
    {
        if (visible)
        {
            Hide();
            BackPanel.Hide();
        }
    }
}
