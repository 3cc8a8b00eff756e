/*
 * Slides its child SlideUI to 1080 on Y when shown and back to 0 when hidden, adding and removing
 * a screen guard; any right button release hides it.
 */
using UnityEngine;

public class SlidePanel : MonoBehaviour
{
    // Use this for initialization
    protected virtual void Start()
    {
        CM.inputManager.OnRightButtonUp += OnRightButtonUp;
    }

    void OnRightButtonUp()
    {
        Hide();
    }
    public void Show()
    {
        GlobalData.Instance.SetScreenGuard(transform);
        GetComponentInChildren<SlideUI>().Move(new Vector2(0, 1080));
    }

    public void Hide()
    {
        GlobalData.Instance.RemoveScreenGuard(transform);
        GetComponentInChildren<SlideUI>().Move(new Vector2(0, 0));
    }

}
