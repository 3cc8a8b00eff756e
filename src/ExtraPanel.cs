/*
 * Fading panel that hides itself on a right button release, but only while visible and topmost
 * among screen guards.
 */
using UnityEngine;

public class ExtraPanel : FadeinPanel
{
    // Use this for initialization
    void Start()
    {
        base.Start();
        CM.inputManager.OnRightButtonUp += OnRightButtonUp;
    }

    void OnRightButtonUp()
    {
        if (!visible) { return; }
        if (GlobalData.Instance.isTopMostScreenGuard(transform))
        {
            Hide();
        }
    }
}
