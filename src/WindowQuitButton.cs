/*
 * Intercepts quitting the application. Unless forceQuit is set, the request is cancelled and a
 * confirmation dialog is shown; its Yes button sets forceQuit and quits again, and that second
 * request passes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WindowQuitButton : MonoBehaviour {
  public bool forceQuit;
  public MessageDialog quitDialog;
  public RandomVoice QuitVoice;
  void Awake() {
    CM.windowQuitButton = this;
    // DontDestroyOnLoad keeps this object and its quit handler alive across scene loads.
    DontDestroyOnLoad(gameObject);
    Application.wantsToQuit += Application_wantsToQuit;
  }

  bool Application_wantsToQuit() {
    if (!forceQuit) {
      QuitVoice.Play();
      quitDialog.Show();
      // The listeners are cleared first, so repeated quit attempts leave only one Quit handler on
      // the button.
      quitDialog.YesButton.onClick.RemoveAllListeners();
      quitDialog.YesButton.onClick.AddListener(new UnityAction(Quit));
      return false;
    } else {
      return true;
    }
  }
  public void Quit() {
    forceQuit = true;
    Application.Quit();
	}
}
