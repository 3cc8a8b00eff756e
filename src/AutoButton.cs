/*
 * Toggle button that, when switched on, stops skipping, and in either state sets the interpreter's
 * auto mode to match the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoButton : ImageToggleButton
{
    void Awake()
    {
        CM.autoButton = this;
    }

	// Use this for initialization
	void Start () {
        base.Start();
        GetComponent<Button>().onClick.AddListener(onClick);
	}

    void onClick()
    {
        if (toggle)
        {
            CM.commandProcessor.StopSkip();
        }
        CM.interpreter.SetAuto(toggle);
    }
}
