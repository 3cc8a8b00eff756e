/*
 * Toggle button that turns interpreter skip on or off, and stops auto mode when skip turns on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SkipButton : ImageToggleButton
{
    void Awake()
    {
        CM.skipButton = this;
    }

	// Use this for initialization
	void Start()
    {
        base.Start();
        // Added after the base handler, so toggle already holds the new state when onClick reads
        // it.
        GetComponent<Button>().onClick.AddListener(onClick);
	}

    void onClick()
    {
        if(toggle)
            CM.commandProcessor.StopAuto();
        CM.interpreter.SetSkip(toggle);
    }
}
