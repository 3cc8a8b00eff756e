using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class TitleBackButton : MonoBehaviour {

    public MessageDialog dialog;

    public FadeinPanel Title;

    /// <summary>
    /// Yes listeners are set each time the dialog opens, since QuitButton clears them with
    /// RemoveAllListeners when it opens the same dialog.
    /// </summary>
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(onClick);
    }

    void onClick()
    {
        dialog.YesButton.onClick.RemoveAllListeners();
        // Listeners run in the order added: load the start script, close the dialog, show the
        // title, then stop skip and auto.
        dialog.YesButton.onClick.AddListener(CM.interpreter.OpenStartScript);
        dialog.YesButton.onClick.AddListener(dialog.Hide);
        dialog.YesButton.onClick.AddListener(Title.Show);
        dialog.YesButton.onClick.AddListener(CM.commandProcessor.StopSkip);
        dialog.YesButton.onClick.AddListener(CM.commandProcessor.StopAuto);
        dialog.Show();
    }
}
