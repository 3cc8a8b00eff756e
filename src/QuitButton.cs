/*
 * Opens the shared confirmation dialog on click and binds its Yes button to quitting.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuitButton : MonoBehaviour {
    
    public MessageDialog dialog;
    

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(onClick);
    }

    void onClick()
    {
        dialog.Show();
        // Clearing first drops handlers that other openers of the same dialog attached.
        dialog.YesButton.onClick.RemoveAllListeners();
        dialog.YesButton.onClick.AddListener(Exit);
    }
    
    void Exit()
    {
        CM.windowQuitButton.Quit();
    }

}
