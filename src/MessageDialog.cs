/*
 * A FadeinPanel dialog whose Cancel button hides it, while each caller sets its own YesButton
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class MessageDialog : FadeinPanel
{
    public Button YesButton;
    public Button CancelButton;

    // Use this for initialization
	void Start () {
        base.Start();

        CancelButton.onClick.AddListener(Hide);
	}

    void Update()
    {
        base.Update();
    }

    public override void Show()
    {
        base.Show();
    }
}
